namespace Infected
{
    public class MeleeBoundingSpheree
    {
        public int playerNumber;
        public Microsoft.Xna.Framework.BoundingSphere bs;

        public MeleeBoundingSpheree(int playerNumber, Microsoft.Xna.Framework.BoundingSphere bs)
        {
            this.playerNumber = playerNumber;
            this.bs = bs;
        }
    }
}
