using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarCashDash
{
    public static class PlayerExtensionMethods
    {
        public static bool PlayerCanBuy(this PlayerIndex playerIndex)
        {
            SignedInGamer gamer = SignedInGamer.SignedInGamers[playerIndex];

            if (gamer == null) return false;
            if (!gamer.IsSignedInToLive) return false;
            if (!gamer.Privileges.AllowPurchaseContent) return false;

            return true;
        }

        public static bool SignedIntoLive(this PlayerIndex playerIndex)
        {
            SignedInGamer gamer = SignedInGamer.SignedInGamers[playerIndex];

            if (gamer == null) return false;
            if (!gamer.IsSignedInToLive) return false;

            return true;
        }

        public static GamerPrivilegeSetting CommunicationsAllowed(this PlayerIndex playerIndex)
        {
            SignedInGamer gamer = SignedInGamer.SignedInGamers[playerIndex];
            if (gamer != null)
                return gamer.Privileges.AllowCommunication;

            return GamerPrivilegeSetting.Blocked;
        }

        public static void ShowSendMessage(this PlayerIndex playerIndex, string message)
        {
            if (!Guide.IsVisible)
            {
                if (CommunicationsAllowed(playerIndex) != GamerPrivilegeSetting.Blocked)
                {
                    //Get the message text that the user wants to send
                    var friends = SignedInGamer.SignedInGamers[playerIndex].GetFriends();
                    Guide.ShowComposeMessage(playerIndex, message, friends);

                    //Note: Due to Guide functionality any update code located after a call to Guide.ShowComposeMessage() 
                    //will run when the guide is displayed on xbox, however all draw code will not. When guide is closed
                    //update and draw will run again as normal.
                }
                else
                {
                    ShowMessage(playerIndex, Resources.NotLoggedInToLive, Resources.NotLoggedInToLiveMessage, MessageBoxIcon.Warning);
                }
            }
        }
        public static int? ShowMessage(this PlayerIndex playerIndex, string title, string message, MessageBoxIcon icon)
        {
            var result = SimpleMessageBox.ShowMessageBox(title, message, new[] { "OK" }, 0, icon);
            return result;
        }
    }
}
