// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in and the
// marketplace), which do not exist off the Xbox 360: nobody is ever signed in, the game stays
// in trial mode (only a test's own call sets IsTrialMode) and the marketplace sells nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public static class Guide
    {
        static bool isTrialMode = true;

        /// <summary>
        /// Unlike XNA, where IsTrialMode is read-only and tests use Guide.SimulateTrialMode, this
        /// stub lets a test set IsTrialMode directly.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return isTrialMode; }
            set { isTrialMode = value; }
        }

        // There is no marketplace: nothing is bought, so the game stays in trial mode.
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        // There is no LIVE: nobody can sign in.
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        // The guide never shows.
        public static bool IsVisible
        {
            get { return false; }
        }
    }

    public enum GamerPresenceMode
    {
        None = 0
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public class GamerProfile
    {
        public Texture2D GamerPicture { get; internal set; }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        readonly GamerPresence presence = new GamerPresence();
        readonly GamerProfile profile = new GamerProfile();

        public PlayerIndex PlayerIndex { get; internal set; }
        public bool IsSignedInToLive { get; internal set; }

        public GamerPresence Presence
        {
            get { return presence; }
        }

        public GamerProfile GetProfile()
        {
            return profile;
        }
    }

    public class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        readonly List<SignedInGamer> gamers = new List<SignedInGamer>();

        public int Count
        {
            get { return gamers.Count; }
        }

        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers.Find(g => g.PlayerIndex == index); }
        }

        public IEnumerator<SignedInGamer> GetEnumerator()
        {
            return gamers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return gamers.GetEnumerator();
        }
    }
}
