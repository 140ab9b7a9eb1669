/*
 * Stores an axis-aligned box built from the given min and max corners, together with a player
 * number, a lifetime and damage.
 */
using Microsoft.Xna.Framework;

namespace Infected
{
    public class ElectricBoundingBox
    {
        public int playerNumber;
        public int lifetime;
        public int damage;
        public BoundingBox bb;

        public ElectricBoundingBox(int playerNumber, int lifetime, int damage, Vector3 min, Vector3 max)
        {
            this.playerNumber = playerNumber;
            this.lifetime = lifetime;
            this.damage = damage;

            bb = new BoundingBox(min, max);
        }
    }
}
