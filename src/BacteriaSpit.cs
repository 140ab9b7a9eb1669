namespace Infected
{
    public class BacteriaSpit
    {
        public bool active;
        public Microsoft.Xna.Framework.Vector3 position;
        public Microsoft.Xna.Framework.Vector3 direction;
        public int lifetime;
        public int damage;
        public Microsoft.Xna.Framework.BoundingSphere bs = new Microsoft.Xna.Framework.BoundingSphere(new Microsoft.Xna.Framework.Vector3(0, -100, 0), 1);

        public BacteriaSpit()
        {
        }

        public void Activate(Microsoft.Xna.Framework.Vector3 position, Microsoft.Xna.Framework.Vector3 direction, int damage, int level)
        {
            active = true;
            this.position = position;
            this.direction = direction;
            lifetime = 2000;
            this.damage = damage + level;
        }

        public Microsoft.Xna.Framework.BoundingSphere GetBoundingSphere()
        {
            bs.Center.X = position.X;
            bs.Center.Y = position.Y;
            bs.Radius = 1;

            return bs;
        }
    }
}
