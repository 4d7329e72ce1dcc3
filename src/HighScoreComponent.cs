/*
 * Keeps a high score table in step with other consoles by alternating between hosting a
 * PlayerMatch session and searching for one to join, and stores scores on a storage device the
 * player chooses. Each Update first handles device selection, loading and saving through
 * HighscoreLists, then advances the network role. A host waits for one packet of scores, merges
 * it, closes the session and switches to searching; a client resends its whole table every frame
 * until its session ends. Create, find and join run as async operations polled each frame through
 * networkAsync and the isCreate and isJoin flags, which StopImmediately also reads.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace AvatarCashDash
{
    #region HighscoreComponent

    public class HighScoreComponent : GameComponent
    {

        /// <summary>
        /// Current role, consulted only when no session exists, to choose between CreateSession and
        /// JoinSession.
        /// </summary>
        private enum XboxState { Host, Client }

        /// <summary>
        /// Seconds a host waits for a client before closing the session and switching to searching;
        /// counted from a negative start, so the real wait is longer.
        /// </summary>
        private const float TIMEASHOST = 75.0f;
        /// <summary>
        /// Seconds spent searching for a host before switching back to hosting.
        /// </summary>
        private const float TIMEASCLIENT = 60.0f;
        /// <summary>
        /// Every this many seconds of searching, UsedSessions is cleared so hosts that were already
        /// tried can be joined again.
        /// </summary>
        private const float TIMETILLSHOSTLISTREFESH = 30.0f;
        /// <summary>
        /// Minimum seconds between successive BeginFind calls.
        /// </summary>
        private const float WAITBETWEENJOIN = 5.0f;

        /// <summary>
        /// Range for the random negative restart of the role counters; Random.Next excludes the
        /// upper bound, so the offset is 2 to 7 seconds.
        /// </summary>
        private const int MINRANDOM = 2;
        private const int MAXRANDOM = 8;
        /// <summary>
        /// One remote partner per session: two gamers in total, one of them local.
        /// </summary>
        private const int maxGamers = 2;
        private const int maxLocalGamers = 1;

        private PacketWriter packetWriter = new PacketWriter();
        private PacketReader packetReader = new PacketReader();
        private NetworkSession networkSession;
        private string errorMessage;
        /// <summary>
        /// Set true to discard the lists and reload from storage on the next Update; starts true,
        /// so the first Update that has a device loads.
        /// </summary>
        public bool DoLoad = true;
        private float elapsedAsHost = 0.0f;
        private float elapsedAsClient = 0.0f;
        private float elapsedSinceLastRefresh = 0.0f;
        private float elapsedWaitBetweenJoin = 0.0f;
        private XboxState currentXboxState = XboxState.Host;
        /// <summary>
        /// Pending storage selector; non-null while the Guide selector is open or its result has
        /// not been collected.
        /// </summary>
        private IAsyncResult deviceAsync;
        private StorageDevice storageDevice;
        private string titleName;
        /// <summary>
        /// Set once the player closes the selector without choosing a device; after that
        /// GetStorageDevice never prompts again, and loading and saving stop.
        /// </summary>
        private bool iDontWantToSave = false;
        /// <summary>
        /// Requests a save of both lists on a later Update, once a device is available.
        /// </summary>
        public bool DoSave = false;
        /// <summary>
        /// False until a Load succeeds; until then each Update retries.
        /// </summary>
        private bool isLoaded = false;
        /// <summary>
        /// isCreate and isJoin tell which End method matches networkAsync; both false means a find
        /// is pending.
        /// </summary>
        private bool isCreate = false;
        private bool isJoin = false;
        /// <summary>
        /// The single outstanding create, find or join; new ones start only while it is null.
        /// </summary>
        private IAsyncResult networkAsync;
        private Random random = new Random();
        /// <summary>
        /// Seconds left in the current host or search stint; exceeds the base constant while the
        /// counter is negative, e.g. 75 - (-5) = 80.
        /// </summary>
        public float Timer = 0;
        /// <summary>
        /// Seconds until UsedSessions is next cleared.
        /// </summary>
        public float RefreshTimer = 0;

        /// <summary>
        /// Raised with the top merged score after a load, a save or a merge, and only when the
        /// merged list is non-empty.
        /// </summary>
        public event HighscoresChanged HighscoresChanged;

        /// <summary>
        /// Last string received from a remote gamer this frame; reset to empty on each host read.
        /// </summary>
        public string IncomingData = "";

        /// <summary>
        /// Host gamertags already joined in this refresh window; JoinSession skips them.
        /// </summary>
        public List<string> UsedSessions = new List<string>();

        #region Attributes

        public NetworkSession NetworkSession { get { return networkSession; } }
        /// <summary>
        /// Reading this starts or advances device selection, so it can return null while the
        /// selector is open or after the player declined.
        /// </summary>
        public StorageDevice Storage
        {
            get
            {
                if (storageDevice == null)
                {
                    GetStorageDevice();
                }

                return storageDevice;
            }
            set
            {
                storageDevice = value;
            }
        }

        public string TitleName
        {
            set
            {
                titleName = value;
            }

            get
            {
                return titleName;
            }
        }

        #endregion

        /// <summary>
        /// Passed to both BeginCreate and BeginFind, so finds only list sessions created with
        /// matching properties.
        /// </summary>
        NetworkSessionProperties networkIdentifier;

        public HighscoreLists HighscoreLists = new HighscoreLists();

        /// <summary>
        /// titleName names the storage container used by Load and Save.
        /// </summary>
        public HighScoreComponent(Game g, NetworkSessionProperties identifier, string titleName)
            : base(g)
        {
            HighscoreLists = new HighscoreLists();
            this.titleName = titleName;
            networkIdentifier = identifier;
        }

        /// <summary>
        /// Updates both lists at once but only flags the save; the write happens in a later Update
        /// once a device exists.
        /// </summary>
        public void AddScore(Highscore newHighscore)
        {
            HighscoreLists.AddScore(newHighscore);

            DoSave = true;
        }

        public override void Update(GameTime gameTime)
        {
            // Keeps asking for a device and loading until Load reports success.
            if (isLoaded == false)
            {
                GetStorageDevice();

                if (storageDevice != null)
                {
                    isLoaded = HighscoreLists.Load(storageDevice,titleName);
                }
            }

            if (DoLoad)
            {
                GetStorageDevice();

                if (storageDevice != null)
                {
                    // Load appends, so the lists are cleared first to avoid duplicate entries.
                    HighscoreLists.ResetScores();
                    isLoaded = HighscoreLists.Load(storageDevice, titleName);
                    // Cleared only when a device exists, so the reload waits across frames while
                    // the selector is open.
                    DoLoad = false;

                    if (HighscoresChanged != null && HighscoreLists.AggregatedScores.Count > 0)
                        HighscoresChanged(this, HighscoreLists.AggregatedScores[0]);
                }
            }

            if (DoSave)
            {
                GetStorageDevice();

                if (storageDevice != null)
                {
                    HighscoreLists.Save(storageDevice, titleName);
                    DoSave = false;

                    if (HighscoresChanged != null && HighscoreLists.AggregatedScores.Count > 0)
                        HighscoresChanged(this, HighscoreLists.AggregatedScores[0]);
                }
            }

            if (networkSession != null)
            {
                // SessionEndedEventHandler can run during this call and set the field to null,
                // hence the check right after.
                networkSession.Update();

                if (networkSession == null)
                {
                    return;
                }

                if (networkSession.IsHost)
                {
                    elapsedAsHost += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    Timer = TIMEASHOST - elapsedAsHost;

                    // No client arrived in time: close the session and search instead.
                    // elapsedAsHost is set again when the next session is created.
                    if (elapsedAsHost >= TIMEASHOST)
                    {
                        StopImmediately();
                        currentXboxState = XboxState.Client;
                        elapsedAsHost = -random.Next(MINRANDOM, MAXRANDOM);

                        return;
                    }

                    // The host only reads; it merges the first scores a client sends.
                    foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                    {
                        ReadIncomingPackets(gamer);
                    }
                }
                else
                {

                    // A client sends its full merged table every frame until the session ends and
                    // the handler flips its role.
                    foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                    {
                        SendOutgoingPackets(gamer);
                    }


                }
            }
            else
            {
                if (currentXboxState == XboxState.Host)
                {
                    // Called every frame: the first call starts BeginCreate, later calls poll for
                    // completion.
                    CreateSession();
                }
                else//attempt to find a game to join.
                {

                    elapsedSinceLastRefresh += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    RefreshTimer = TIMETILLSHOSTLISTREFESH - elapsedSinceLastRefresh;

                    if (elapsedSinceLastRefresh >= TIMETILLSHOSTLISTREFESH)
                    {
                        // Forgets hosts that were already tried, so they can be joined again.
                        UsedSessions = new List<string>();
                        elapsedSinceLastRefresh = 0.0f;
                    }

                    elapsedAsClient += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    Timer = TIMEASCLIENT - elapsedAsClient;

                    // Search timed out: switch to hosting. The counter restarts 2 to 7 seconds
                    // below zero, unless a successful find resets it again first.
                    if (elapsedAsClient >= TIMEASCLIENT)
                    {
                        currentXboxState = XboxState.Host;
                        StopImmediately();
                        elapsedAsClient = -random.Next(MINRANDOM, MAXRANDOM);

                        return;
                    }

                    // JoinSession starts a new find only when this reaches 5 seconds, then sets it
                    // back to zero.
                    elapsedWaitBetweenJoin += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    JoinSession();
                }

            }
        }

        /// <summary>
        /// Closes any pending async operation with the End method matching the flags, then disposes
        /// the session, logging and ignoring errors from either step. Afterwards networkAsync and
        /// networkSession are both null, so a new create or find can start.
        /// </summary>
        private void StopImmediately()
        {
            if (networkAsync != null)
            {
                try
                {
                    if (isCreate)
                    {
                        NetworkSession.EndCreate(networkAsync);
                    }
                    else if (isJoin)
                    {
                        NetworkSession.EndJoin(networkAsync);
                    }
                    else
                    {
                        NetworkSession.EndFind(networkAsync);
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(String.Format("{1}: {0}", e.Message, DateTime.Now));
                }
                // Cleared even when End throws, so a failed operation cannot block new ones.
                networkAsync = null;
                isCreate = false;
                isJoin = false;
            }
            if (networkSession != null)
            {
                try
                {
                    networkSession.Dispose();
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(String.Format("{1}: {0}", e.Message, DateTime.Now));
                }
                networkSession = null;
            }
        }

        private void CreateSession()//host a game
        {
            try
            {
                if (Enabled)
                {
                    if (networkSession == null && networkAsync == null)
                    {
                        // Player match for one local gamer, at most two gamers, no private slots,
                        // tagged with networkIdentifier.
                        networkAsync = NetworkSession.BeginCreate(NetworkSessionType.PlayerMatch, maxLocalGamers, maxGamers, 0, networkIdentifier, null, null);
                        isCreate = true;
                    }
                }
                if (networkAsync != null)
                {
                    // isCreate ensures that a find or join handle is never finished with
                    // EndCreate.
                    if (networkAsync.IsCompleted && isCreate)
                    {
                        isCreate = false;
                        networkSession = NetworkSession.EndCreate(networkAsync);
                        networkAsync = null;
                        // The host stint counts up from a random negative value, e.g. -5 gives 80
                        // seconds before the timeout.
                        elapsedAsHost = -random.Next(MINRANDOM, MAXRANDOM);


                        HookSessionEvents();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure resets all network state; the role is still Host, so the next Update
                // starts a fresh BeginCreate.
                StopImmediately();
                errorMessage = e.Message;
            }
        }


        /// <summary>
        /// Polled each frame while searching: starts a find when allowed; when a find completes,
        /// begins joining an untried host; when that join completes, keeps the session.
        /// </summary>
        private void JoinSession()//join a game
        {
            try
            {
                if (Enabled &&
                    networkSession == null &&
                    networkAsync == null && elapsedWaitBetweenJoin >= WAITBETWEENJOIN)
                {
                    elapsedWaitBetweenJoin = 0.0f;
                    StopImmediately();
                    // Searches for one local gamer with the same properties the host used.
                    networkAsync = NetworkSession.BeginFind(NetworkSessionType.PlayerMatch, maxLocalGamers, networkIdentifier, null, null);

                }

                if (networkAsync != null)
                {
                    if (networkAsync.IsCompleted)
                    {
                        // isJoin tells a completed join apart from a completed find on the shared
                        // handle.
                        if (isJoin)
                        {
                            isJoin = false;
                            networkSession = NetworkSession.EndJoin(networkAsync);
                            networkAsync = null;
                            HookSessionEvents();
                        }
                        else
                        {
                            AvailableNetworkSessionCollection availableSessions = NetworkSession.EndFind(networkAsync);
                            networkAsync = null;

                            // Nothing to join; the next find starts after another 5 seconds.
                            if (availableSessions.Count == 0)
                            {
                                StopImmediately();
                                errorMessage = "No network sessions found.";
                                return;
                            }

                            // Finding hosts extends this search stint: the timeout counter
                            // restarts at -2 to -7 seconds.
                            elapsedAsClient = -random.Next(MINRANDOM, MAXRANDOM);

                            bool joinFound = false;

                            // Takes the first listed session whose host gamertag is not in
                            // UsedSessions and begins joining it. If every host was already tried,
                            // nothing happens until a later find after UsedSessions is cleared.
                            // The tag is recorded before the join completes, so a failed join
                            // still counts as tried.
                            for (int i = 0; i < availableSessions.Count; i++)
                            {
                                if (this.UsedSessions.Count == 0)
                                {
                                    isJoin = true;
                                    joinFound = true;
                                    this.UsedSessions.Add(availableSessions[i].HostGamertag);
                                    networkAsync = NetworkSession.BeginJoin(availableSessions[i], null, null);
                                }
                                else if (!UsedSessions.Contains(availableSessions[i].HostGamertag))
                                {
                                    isJoin = true;
                                    networkAsync = NetworkSession.BeginJoin(availableSessions[i], null, null);
                                    UsedSessions.Add(availableSessions[i].HostGamertag);
                                    joinFound = true;
                                }

                                if (joinFound)
                                {
                                    break;
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                StopImmediately();
                errorMessage = e.Message;
            }
        }

        private void HookSessionEvents()
        {
            // Attached to each new session after EndCreate or EndJoin.
            networkSession.SessionEnded += SessionEndedEventHandler;
        }

        /// <summary>
        /// Records the end reason, releases the session and flips the role, so a client whose
        /// session ended hosts next and a host searches next.
        /// </summary>
        private void SessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            errorMessage = e.EndReason.ToString();

            if (networkSession != null)
                networkSession.Dispose();

            networkSession = null;
            networkAsync = null;
            
            if (currentXboxState == XboxState.Client)
                currentXboxState = XboxState.Host;
            else
                currentXboxState = XboxState.Client;
        }

        /// <summary>
        /// Packs every merged score into one newline-separated string and sends it in order to the
        /// session; any failure ends the session.
        /// </summary>
        private void SendOutgoingPackets(LocalNetworkGamer gamer)
        {
            try
            {
                packetWriter.Write(HighscoreLists.GetAggregateScoreAsString());

                gamer.SendData(packetWriter, SendDataOptions.InOrder);
            }
            catch (Exception e)
            {
                StopImmediately();
                System.Diagnostics.Trace.WriteLine(string.Format("{0}:{1}", e.Message, DateTime.Now));
            }
        }

        /// <summary>
        /// Drains every packet this frame and keeps only the last string from a remote gamer. If
        /// anything arrived, it closes the session, rebuilds ReceivedScores from the lines, merges
        /// them, reports the new top score, switches to searching and requests a save.
        /// </summary>
        private void ReadIncomingPackets(LocalNetworkGamer gamer)
        {
            try
            {
                IncomingData = "";

                while (gamer.IsDataAvailable)
                {
                    NetworkGamer sender;
                    gamer.ReceiveData(packetReader, out sender);
                    

                    if (!sender.IsLocal)
                    {
                        IncomingData = packetReader.ReadString();

                        string name = networkSession.AllGamers[1].Gamertag;
                    }
                }

                //incomingData holds scores from client
                if (IncomingData != "")
                {
                    HighscoreLists.ReceivedScores = new List<Highscore>();

                    // The text ends with a newline, so the last element is empty; it decodes to a
                    // score with no Gamer, which AggregateScores appends and SortAggregatedScores
                    // then removes.
                    string[] groups = IncomingData.Split('\n');

                    // Closing before the merge means one exchange ends the hosting stint.
                    StopImmediately();

                    foreach (string score in groups)
                    {
                        Highscore receivedScore = new Highscore();
                        receivedScore.Decode(score);
                        HighscoreLists.ReceivedScores.Add(receivedScore);
                    }

                    HighscoreLists.AggregateScores();

                    if (HighscoresChanged != null)
                    {
                        if (HighscoreLists.AggregatedScores.Count > 0)
                            HighscoresChanged(this, HighscoreLists.AggregatedScores[0]);
                    }

                    // After an exchange this console searches next instead of hosting.
                    currentXboxState = XboxState.Client;

                    DoSave = true;

                }
            }
            catch (Exception e)
            {
                StopImmediately();
                System.Diagnostics.Trace.WriteLine(string.Format("{0}:{1}", e.Message, DateTime.Now));
            }
        }

        /// <summary>
        /// Non-blocking device selection, called every frame a device is needed: one call opens the
        /// Guide selector, and later calls collect the result once it completes.
        /// </summary>
        private void GetStorageDevice()
        {
            try
            {
                if (!iDontWantToSave)
                {
                    // A removed device is dropped so the player is asked again.
                    if (storageDevice != null && !storageDevice.IsConnected)
                    {
                        storageDevice = null;
                    }

                    if (storageDevice == null)
                    {
                        if (deviceAsync == null)
                        {
                            // Opens the selector only when no other Guide screen is showing;
                            // otherwise a later call retries.
                            if (!Guide.IsVisible)
                            {
                                try
                                {
                                    deviceAsync = Guide.BeginShowStorageDeviceSelector(null, null);
                                }
                                catch (GuideAlreadyVisibleException e)
                                {
                                    System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", e.Message, DateTime.Now));
                                }
                            }
                        }
                        else
                        {
                            if (deviceAsync.IsCompleted)
                            {
                                try
                                {
                                    storageDevice = Guide.EndShowStorageDeviceSelector(deviceAsync);
                                    // A null result means the player cancelled, and no further
                                    // prompts are shown.
                                    if (storageDevice == null)
                                        iDontWantToSave = true;
                                }
                                catch (Exception e)
                                {
                                    System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", e.Message, DateTime.Now));
                                }
                                // Cleared even on error, so a later call can reopen the selector.
                                deviceAsync = null;
                            }
                        }
                    }
                }
            }
            catch (Exception e) 
            {
                System.Diagnostics.Trace.WriteLine(string.Format("{0}:{1}", e.Message, DateTime.Now));
            }
        }

    }

    #endregion
}
