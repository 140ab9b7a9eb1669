/*
 * Holds a weapon model with its scale and position, and builds a collision sphere from them on
 * request.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Infected
{
    public class Weapon
    {
        public Model model;
        public float scale;
        public Vector3 position;
        public bool drawWeapon;
        public Matrix world;
        BoundingSphere weaponsphere = new BoundingSphere();

        public Weapon(Model model, float scale)
        {
            this.model = model;
            this.scale = scale;
            this.position = new Vector3(0, 0, 0);

            weaponsphere.Radius = 5f;
        }

        /// <summary>
        /// The radius is recomputed from scale on each call, so scale 0.05 gives 0.25 and scale 1
        /// gives 5.
        /// </summary>
        public BoundingSphere getBoundingSphere()
        {
            weaponsphere.Radius = 5f * this.scale;
            weaponsphere.Center = position;
            return weaponsphere;
        }

        public void Draw(GameTime gameTime, Camera camera)
        {
        }
    }
}
