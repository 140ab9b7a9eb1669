namespace Infected
{
    public class MeleeBoundingSphere
    {
        public int playerNumber;
        public Microsoft.Xna.Framework.BoundingSphere bs;

        public MeleeBoundingSphere(int playerNumber, Microsoft.Xna.Framework.BoundingSphere bs)
        {
            this.playerNumber = playerNumber;
            this.bs = bs;
        }
    }
}
