/*
 * Holds one floating damage label that Activate reuses: the numeric overload sets a number and
 * clears boolResist, and the texture overload sets boolResist instead.
 */
using Microsoft.Xna.Framework;

namespace Infected
{
    public class DamageItem
    {
        public Vector3 position;
        public int number;
        public Color color;
        public bool active;

        public bool boolResist;
        public string resisted = "RESISTED!";

        public DamageItem()
        {
        }

        /// <summary>
        /// Unlike Activate, this constructor leaves active false.
        /// </summary>
        public DamageItem(Vector3 position, int number, Color color)
        {
            this.position = position;
            this.number = number;
            this.color = color;
        }

        // NUMERICAL DAMAGE ITEMS
        public void Activate(Vector3 position, int number, Color color)
        {
            active = true;
            this.position = position;
            this.number = number;
            this.color = color;
            boolResist = false;
        }

        // TEXTURE DAMAGE ITEMS
        public void Activate(Vector3 position, Color color)
        {
            // number is not reset here, so it keeps its last numeric value, or 0 on a fresh item.
            active = true;
            this.position = position;
            this.color = color;
            boolResist = true;
        }
    }
}
