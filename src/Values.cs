using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Infected
{
    // This structure contains multiple different types of helpful stuff.
    // Helps a lot when you want easily configured things.
    struct Values
    {
        public static Vector3 levelOffset = new Vector3(0f, 0f, 0f);

        /// <summary>
        /// Four entries, so any player index used here must stay in the range 0 to 3.
        /// </summary>
        public static Color[] playerColors = new Color[4] { Color.Salmon, Color.LightSkyBlue, Color.LightGreen, Color.Yellow };

        // Tower damage colors
        public static Color[] damageColors = new Color[5] { Color.Salmon, Color.LightSkyBlue, Color.LightGreen, Color.Yellow, Color.Red };


        /// <summary>
        /// Five positions, so valid indexes run from 0 to 4.
        /// </summary>
        public static Vector3[] pointLightPositions = new Vector3[]
   {
	    new Vector3(100.0f, 110.0f, -20.0f),
	    new Vector3(-100.0f, 110.0f, -20.0f),
        new Vector3(0.0f, 110.0f, -20.0f),
        new Vector3(110.0f, 160.0f, -20.0f),
        new Vector3(-110.0f, 160.0f, -20.0f)
   };


        // Distance of terrain separation
        public const int TerrainSeparationDistance = 220;

        /// <summary>
        /// Bullet type ids start at 1, so 0 never names a bullet type.
        /// </summary>
        public const int POISON_BULLET = 1;
        public const int RADIATION_BULLET = 2;
        public const int ELECTRIC_BULLET = 3;
        public const int PHYSICAL_BULLET = 4;
        
    }
}
