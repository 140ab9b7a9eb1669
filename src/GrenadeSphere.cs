/*
 * Holds one reusable grenade sphere: Activate stores the player, types and damage values, centers
 * bs on position with the given radius, and resets timer and exploded.
 */
using Microsoft.Xna.Framework;

namespace Infected
{
    public class GrenadeSphere
    {
        public bool active;
        public Vector3 position;
        public float radius;
        public float timer;
        public int playerNumber;
        public int grenadeType;
        public int weaponType;
        public BoundingSphere bs = new BoundingSphere();

        public int damage;
        public int poisonDamage;
        public bool exploded;

        public GrenadeSphere()
        {
        }

        public void Activate(Vector3 position, float radius, int playerNumber, int grenadeType, int weaponType, int damage, int poisonDamage)
        {
            active = true;
            this.position = position;
            this.radius = radius;
            this.playerNumber = playerNumber;
            this.grenadeType = grenadeType;
            this.weaponType = weaponType;
            this.damage = damage;
            this.poisonDamage = poisonDamage;

            // bs is a struct field, so these writes update the stored sphere. Later changes to
            // position do not move bs on their own.
            bs.Center = position;
            bs.Radius = radius;

            timer = 0;
            exploded = false;
        }
    }
}
