/*
 * Holds one pop-up bubble for a player. The constructor fixes its type-dependent base scale and
 * lifetime, and ShowBubble arms it by copying those bases into the live scale and lifetime, except
 * that type 7 takes its lifetime from Player.displayNoEnergyBubble.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Infected
{
    public class DingBubble
    {
        public int type, lifetime, startTime, initialLifetime = 180;
        public Texture2D texture;

        public Player player;

        public bool active;

        public float scale, initialScale = 1;

        public DingBubble(int type, Texture2D texture, float worldScale)
        {
            this.type = type;
            this.texture = texture;

            if(type == 5)
                initialScale = 1f * worldScale;
            else
                initialScale = 1f * worldScale;

            // Runs after the field initializer, so type 6 bubbles get 100 instead of 180.
            if (type == 6)
                initialLifetime = 100;
        }

        public void ShowBubble(Player player)
        {
            this.player = player;
            active = true;

            if(type == 7)
                lifetime = Player.displayNoEnergyBubble;
            else
                lifetime = initialLifetime;

            scale = initialScale;

            if (type == 5)
            {
                // For type 5 with the default 180, startTime becomes 180 and lifetime becomes
                // (int)(180 * 0.7) = 126.
                startTime = initialLifetime;
                lifetime = (int)(initialLifetime * 0.7f);
            }
        }
    }
}
