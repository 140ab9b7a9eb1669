namespace Infected
{
    public class ElectricBoundingBox
    {
        public int playerNumber;
        public int lifetime;
        public int damage;
        public Microsoft.Xna.Framework.BoundingBox bb;

        public ElectricBoundingBox(int playerNumber, int lifetime, int damage, Microsoft.Xna.Framework.Vector3 min, Microsoft.Xna.Framework.Vector3 max)
        {
            this.playerNumber = playerNumber;
            this.lifetime = lifetime;
            this.damage = damage;

            bb = new Microsoft.Xna.Framework.BoundingBox(min, max);
        }
    }
}
