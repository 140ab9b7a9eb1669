namespace Infected
{
    public class DamageItem
    {
        public Microsoft.Xna.Framework.Vector3 position;
        public int number;
        public Microsoft.Xna.Framework.Color color;
        public bool active;

        public bool boolResist;
        public string resisted = "RESISTED!";

        public DamageItem()
        {
        }

        public DamageItem(Microsoft.Xna.Framework.Vector3 position, int number, Microsoft.Xna.Framework.Color color)
        {
            this.position = position;
            this.number = number;
            this.color = color;
        }

        // NUMERICAL DAMAGE ITEMS
        public void Activate(Microsoft.Xna.Framework.Vector3 position, int number, Microsoft.Xna.Framework.Color color)
        {
            active = true;
            this.position = position;
            this.number = number;
            this.color = color;
            boolResist = false;
        }

        // TEXTURE DAMAGE ITEMS
        public void Activate(Microsoft.Xna.Framework.Vector3 position, Microsoft.Xna.Framework.Color color)
        {
            active = true;
            this.position = position;
            this.color = color;
            boolResist = true;
        }
    }
}
