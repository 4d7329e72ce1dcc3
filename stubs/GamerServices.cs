/*
 * Stand-in for the Xbox 360 console's GamerServices profiles and sign-in
 * (Microsoft.Xna.Framework.GamerServices): not a real implementation. Gamers are local profiles
 * signed in by Guide.ShowSignIn; they are not signed in to LIVE, have no friends, may not buy or
 * communicate, and their gamer picture is a blank white texture.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPrivilegeSetting
    {
        Blocked
    }

    public class GamerPrivileges
    {
        internal GamerPrivileges()
        {
        }

        /// <summary>
        /// False: a local profile is not on LIVE, so it cannot buy.
        /// </summary>
        public bool AllowPurchaseContent
        {
            get { return false; }
        }

        /// <summary>
        /// Blocked: a local profile is not on LIVE, so it cannot send messages.
        /// </summary>
        public GamerPrivilegeSetting AllowCommunication
        {
            get { return GamerPrivilegeSetting.Blocked; }
        }
    }

    public class GamerProfile
    {
        static Texture2D blankPicture;

        internal GamerProfile()
        {
        }

        /// <summary>
        /// A 1x1 white texture, made on first use on the running game's graphics device.
        /// </summary>
        public Texture2D GamerPicture
        {
            get
            {
                Game game = GamerServicesComponent.CurrentGame;
                if (game == null)
                {
                    throw new InvalidOperationException("A GamerServicesComponent must be created before GamerPicture is used.");
                }
                IGraphicsDeviceService graphics = (IGraphicsDeviceService)game.Services.GetService(typeof(IGraphicsDeviceService));
                if (graphics == null || graphics.GraphicsDevice == null)
                {
                    throw new InvalidOperationException("The game has no graphics device yet.");
                }
                if (blankPicture == null || blankPicture.IsDisposed || blankPicture.GraphicsDevice != graphics.GraphicsDevice)
                {
                    blankPicture = new Texture2D(graphics.GraphicsDevice, 1, 1);
                    blankPicture.SetData(new Color[] { Color.White });
                }
                return blankPicture;
            }
        }
    }

    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> list)
            : base(list)
        {
        }
    }

    public class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> list)
            : base(list)
        {
        }

        /// <summary>
        /// The gamer signed in on the given controller, or null if there is none.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                {
                    if (gamer.PlayerIndex == index)
                    {
                        return gamer;
                    }
                }
                return null;
            }
        }
    }

    public abstract class Gamer
    {
        static readonly List<SignedInGamer> signedInGamers = new List<SignedInGamer>();
        static readonly SignedInGamerCollection signedInGamerCollection = new SignedInGamerCollection(signedInGamers);
        static readonly GamerProfile profile = new GamerProfile();

        internal Gamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        /// <summary>
        /// The gamers signed in on this machine, in controller order.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamerCollection; }
        }

        public string Gamertag { get; private set; }

        public object Tag { get; set; }

        public GamerProfile GetProfile()
        {
            return profile;
        }

        internal static void AddSignedInGamer(SignedInGamer gamer)
        {
            int i = 0;
            while (i < signedInGamers.Count && signedInGamers[i].PlayerIndex < gamer.PlayerIndex)
            {
                i++;
            }
            signedInGamers.Insert(i, gamer);
        }
    }

    public class SignedInGamer : Gamer
    {
        static readonly GamerCollection<Gamer> noFriends = new GamerCollection<Gamer>(new List<Gamer>());

        internal SignedInGamer(PlayerIndex playerIndex, string gamertag, AvatarDescription avatar)
            : base(gamertag)
        {
            PlayerIndex = playerIndex;
            Avatar = avatar;
            Privileges = new GamerPrivileges();
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public AvatarDescription Avatar { get; private set; }

        /// <summary>
        /// False: every gamer here is a local profile.
        /// </summary>
        public bool IsSignedInToLive
        {
            get { return false; }
        }

        public GamerPrivileges Privileges { get; private set; }

        /// <summary>
        /// Empty: a local profile has no friends.
        /// </summary>
        public GamerCollection<Gamer> GetFriends()
        {
            return noFriends;
        }

        public static event EventHandler<SignedInEventArgs> SignedIn;

        // Nobody signs out in the stand-in, so this event is never raised.
#pragma warning disable 67
        public static event EventHandler<SignedOutEventArgs> SignedOut;
#pragma warning restore 67

        internal static void OnSignedIn(SignedInGamer gamer)
        {
            if (SignedIn != null)
            {
                SignedIn(null, new SignedInEventArgs(gamer));
            }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        internal SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    /// <summary>
    /// Never made: nobody signs out in the stand-in.
    /// </summary>
    public class SignedOutEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; }
    }

    /// <summary>
    /// A plain GameComponent. It remembers the game so that GamerProfile.GamerPicture can reach
    /// its graphics device.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        internal static Game CurrentGame;

        public GamerServicesComponent(Game game)
            : base(game)
        {
            CurrentGame = game;
        }
    }
}
