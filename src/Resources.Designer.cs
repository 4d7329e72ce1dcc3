namespace AvatarCashDash
{
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    System.Resources.ResourceManager manager = new System.Resources.ResourceManager("AvatarCashDash.Resources", typeof(Resources).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Accept { get { return ResourceManager.GetString("Accept", resourceCulture); } }
        internal static string AcceptChanges { get { return ResourceManager.GetString("AcceptChanges", resourceCulture); } }
        internal static string AdjustScreen { get { return ResourceManager.GetString("AdjustScreen", resourceCulture); } }
        internal static string AIActive { get { return ResourceManager.GetString("AIActive", resourceCulture); } }
        internal static string AIInactive { get { return ResourceManager.GetString("AIInactive", resourceCulture); } }
        internal static string Back { get { return ResourceManager.GetString("Back", resourceCulture); } }
        internal static string Begin { get { return ResourceManager.GetString("Begin", resourceCulture); } }
        internal static string Buy { get { return ResourceManager.GetString("Buy", resourceCulture); } }
        internal static string Cancel { get { return ResourceManager.GetString("Cancel", resourceCulture); } }
        internal static string CancelChanges { get { return ResourceManager.GetString("CancelChanges", resourceCulture); } }
        internal static string CannotSendMessage { get { return ResourceManager.GetString("CannotSendMessage", resourceCulture); } }
        internal static string ConfirmEndSession { get { return ResourceManager.GetString("ConfirmEndSession", resourceCulture); } }
        internal static string ConfirmExit { get { return ResourceManager.GetString("ConfirmExit", resourceCulture); } }
        internal static string ConfirmForceStartGame { get { return ResourceManager.GetString("ConfirmForceStartGame", resourceCulture); } }
        internal static string ConfirmLeaveSession { get { return ResourceManager.GetString("ConfirmLeaveSession", resourceCulture); } }
        internal static string ConfirmMarketplace { get { return ResourceManager.GetString("ConfirmMarketplace", resourceCulture); } }
        internal static string ConfirmQuitGame { get { return ResourceManager.GetString("ConfirmQuitGame", resourceCulture); } }
        internal static string Continue { get { return ResourceManager.GetString("Continue", resourceCulture); } }
        internal static string CoolStuff { get { return ResourceManager.GetString("CoolStuff", resourceCulture); } }
        internal static string CreateSession { get { return ResourceManager.GetString("CreateSession", resourceCulture); } }
        internal static string Credits { get { return ResourceManager.GetString("Credits", resourceCulture); } }
        internal static string ErrorTrialMode { get { return ResourceManager.GetString("ErrorTrialMode", resourceCulture); } }
        internal static string ErrorUnknown { get { return ResourceManager.GetString("ErrorUnknown", resourceCulture); } }
        internal static string Exit { get { return ResourceManager.GetString("Exit", resourceCulture); } }
        internal static string ExtraLong { get { return ResourceManager.GetString("ExtraLong", resourceCulture); } }
        internal static string GameLength { get { return ResourceManager.GetString("GameLength", resourceCulture); } }
        internal static string GameName { get { return ResourceManager.GetString("GameName", resourceCulture); } }
        internal static string GameTagLine { get { return ResourceManager.GetString("GameTagLine", resourceCulture); } }
        internal static string GameTitle { get { return ResourceManager.GetString("GameTitle", resourceCulture); } }
        internal static string Help { get { return ResourceManager.GetString("Help", resourceCulture); } }
        internal static string Loading { get { return ResourceManager.GetString("Loading", resourceCulture); } }
        internal static string LongGame { get { return ResourceManager.GetString("LongGame", resourceCulture); } }
        internal static string MainMenu { get { return ResourceManager.GetString("MainMenu", resourceCulture); } }
        internal static string MediumGame { get { return ResourceManager.GetString("MediumGame", resourceCulture); } }
        internal static string MoreFromBBQ { get { return ResourceManager.GetString("MoreFromBBQ", resourceCulture); } }
        internal static string MusicVolume { get { return ResourceManager.GetString("MusicVolume", resourceCulture); } }
        internal static string Next { get { return ResourceManager.GetString("Next", resourceCulture); } }
        internal static string No { get { return ResourceManager.GetString("No", resourceCulture); } }
        internal static string NotAllPlayersReady { get { return ResourceManager.GetString("NotAllPlayersReady", resourceCulture); } }
        internal static string NotAvailableInTrial { get { return ResourceManager.GetString("NotAvailableInTrial", resourceCulture); } }
        internal static string NotLoggedInToLive { get { return ResourceManager.GetString("NotLoggedInToLive", resourceCulture); } }
        internal static string NotLoggedInToLiveMessage { get { return ResourceManager.GetString("NotLoggedInToLiveMessage", resourceCulture); } }
        internal static string NotReady { get { return ResourceManager.GetString("NotReady", resourceCulture); } }
        internal static string Ok { get { return ResourceManager.GetString("Ok", resourceCulture); } }
        internal static string Options { get { return ResourceManager.GetString("Options", resourceCulture); } }
        internal static string PageDown { get { return ResourceManager.GetString("PageDown", resourceCulture); } }
        internal static string PageUp { get { return ResourceManager.GetString("PageUp", resourceCulture); } }
        internal static string Paused { get { return ResourceManager.GetString("Paused", resourceCulture); } }
        internal static string Play { get { return ResourceManager.GetString("Play", resourceCulture); } }
        internal static string PressStartToContinue { get { return ResourceManager.GetString("PressStartToContinue", resourceCulture); } }
        internal static string PressToContinue { get { return ResourceManager.GetString("PressToContinue", resourceCulture); } }
        internal static string PressToJoin { get { return ResourceManager.GetString("PressToJoin", resourceCulture); } }
        internal static string QuitGame { get { return ResourceManager.GetString("QuitGame", resourceCulture); } }
        internal static string Ready { get { return ResourceManager.GetString("Ready", resourceCulture); } }
        internal static string Reset { get { return ResourceManager.GetString("Reset", resourceCulture); } }
        internal static string ResumeGame { get { return ResourceManager.GetString("ResumeGame", resourceCulture); } }
        internal static string SetScreenBounds { get { return ResourceManager.GetString("SetScreenBounds", resourceCulture); } }
        internal static string SFXVolume { get { return ResourceManager.GetString("SFXVolume", resourceCulture); } }
        internal static string ShortGame { get { return ResourceManager.GetString("ShortGame", resourceCulture); } }
        internal static string SinglePlayer { get { return ResourceManager.GetString("SinglePlayer", resourceCulture); } }
        internal static string TellAFriend { get { return ResourceManager.GetString("TellAFriend", resourceCulture); } }
        internal static string TellAFriendMessage { get { return ResourceManager.GetString("TellAFriendMessage", resourceCulture); } }
        internal static string TrialMessage { get { return ResourceManager.GetString("TrialMessage", resourceCulture); } }
        internal static string Yes { get { return ResourceManager.GetString("Yes", resourceCulture); } }
    }
}
