using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Infected
{
    /// <summary>
    /// Component that keeps the presence mode applied for every gamer signed in to LIVE.
    /// </summary>
    public class PlayerPresence : GameComponent
    {
        public PlayerPresence(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Runs every frame, so gamers who sign in later also get their presence set.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Set presence for all signed-in players
            foreach (SignedInGamer signedInGamer in Gamer.SignedInGamers)
            {
                // Check to see if the player is signed in to LIVE and if so,
                // set the presence mode
                if (signedInGamer.IsSignedInToLive)
                {
                    signedInGamer.Presence.PresenceMode = (GamerPresenceMode)12;
                }
            }

            base.Update(gameTime);
        }
    }
}
