/*
 * Pairs a player number with a bounding sphere, both set once by the constructor.
 */
using Microsoft.Xna.Framework;

namespace Infected
{
    public class MeleeBoundingSphere
    {
        public int playerNumber;
        public BoundingSphere bs;

        public MeleeBoundingSphere(int playerNumber, BoundingSphere bs)
        {
            this.playerNumber = playerNumber;
            this.bs = bs;
        }
    }
}
