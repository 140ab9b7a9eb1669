/*
 * Holds one pickup's kind, world position and state flags; each Update lowers it 0.1 units on Y
 * while falling is true.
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
    public class PowerUp
    {
        public string type;
        public Vector3 position;
        public bool active;
        public bool falling = true;

        public PowerUp(string type, Vector3 position)
        {
            this.type = type;
            this.position = position;
        }

        public void Update()
        {
            if (falling)
            {
                // 1.0f * 0.1f is 0.1 units per call, with no elapsed-time factor, so the drop
                // speed follows the update rate.
                position.Y -= 1.0f * 0.1f;
            }
        }

    }
}
