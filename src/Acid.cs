/*
 * Holds one acid hazard: Activate marks it active and stores its position, a 2000 lifetime and
 * damage plus level, and GetBoundingSphere aligns its collision sphere with that position.
 */
using Microsoft.Xna.Framework;

namespace Infected
{
    public class Acid
    {
        public bool active;
        public Vector3 position;
        public int lifetime;
        public int damage;
        public BoundingSphere bs = new BoundingSphere(new Vector3(0, -100, 0), 1);

        public Acid()
        {
        }

        public void Activate(Vector3 position, int damage, int level)
        {
            active = true;
            this.position = position;
            lifetime = 2000;
            this.damage = damage + level;
        }

        public BoundingSphere GetBoundingSphere()
        {
            // Only X and Y are copied, so the sphere's Z stays at its initial 0.
            bs.Center.X = position.X;
            bs.Center.Y = position.Y;
            bs.Radius = 1;

            return bs;
        }
    }
}
