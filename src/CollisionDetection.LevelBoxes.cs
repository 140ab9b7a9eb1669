/*
 * Shifts the level's collision boxes up or down and hands out reusable effect objects.
 * RaiseBoundingBoxes adds one Y offset to every level, ceiling, wall and thick-boundary box array
 * and to both teleport boxes. RaiseBoundingBoxesAtStart moves only the boss floor, ceiling and
 * wall boxes. Each Activate helper scans its list for the first inactive entry and reuses it, so
 * the lists act as fixed-size pools. When every entry is active, the request does nothing.
 */
using Microsoft.Xna.Framework;

namespace Infected
{
    public partial class CollisionDetection : DrawableGameComponent, CollisionDetectionInterface
    {
        // Subroutine to raise bounding boxes
        private void RaiseBoundingBoxes(int i)
        {
            // Level 1
            for (int x = 0; x < bbLevel1.Length; x++)
            {
                // Min.Y and Max.Y move by the same i, so the box keeps its height; for example, a
                // box spanning Y 0..5 raised by 10 spans 10..15, and a negative i lowers it. The
                // boxes are structs held in arrays, so indexing the array edits the stored box in
                // place.
                bbLevel1[x].Min.Y += i;
                bbLevel1[x].Max.Y += i;
            }

            // Level 2
            for (int x = 0; x < bbLevel2.Length; x++)
            {
                bbLevel2[x].Min.Y += i;
                bbLevel2[x].Max.Y += i;
            }

            // Level 3
            for (int x = 0; x < bbLevel3.Length; x++)
            {
                bbLevel3[x].Min.Y += i;
                bbLevel3[x].Max.Y += i;
            }

            // Level 4
            for (int x = 0; x < bbLevel4.Length; x++)
            {
                bbLevel4[x].Min.Y += i;
                bbLevel4[x].Max.Y += i;
            }

            // Level 5
            for (int x = 0; x < bbLevel5.Length; x++)
            {
                bbLevel5[x].Min.Y += i;
                bbLevel5[x].Max.Y += i;
            }

            // Level 6
            for (int x = 0; x < bbLevel6.Length; x++)
            {
                bbLevel6[x].Min.Y += i;
                bbLevel6[x].Max.Y += i;
            }

            // Level 7
            for (int x = 0; x < bbLevel7.Length; x++)
            {
                bbLevel7[x].Min.Y += i;
                bbLevel7[x].Max.Y += i;
            }

            // Level 8
            for (int x = 0; x < bbLevel8.Length; x++)
            {
                bbLevel8[x].Min.Y += i;
                bbLevel8[x].Max.Y += i;
            }

            // Level 9
            for (int x = 0; x < bbLevel9.Length; x++)
            {
                bbLevel9[x].Min.Y += i;
                bbLevel9[x].Max.Y += i;
            }

            // Level 10
            for (int x = 0; x < bbLevel10.Length; x++)
            {
                bbLevel10[x].Min.Y += i;
                bbLevel10[x].Max.Y += i;
            }

            // Level boss
            for (int x = 0; x < bbLevelBoss.Length; x++)
            {
                // RaiseBoundingBoxesAtStart also shifts the boss arrays, so calling both methods
                // moves these boxes by the sum of the two offsets.
                bbLevelBoss[x].Min.Y += i;
                bbLevelBoss[x].Max.Y += i;
            }

            // Ceilings
            for (int x = 0; x < bbCeiling.Length; x++)
            {
                bbCeiling[x].Min.Y += i;
                bbCeiling[x].Max.Y += i;
            }

            // Ceiling; boss
            for (int x = 0; x < bbCeilingBoss.Length; x++)
            {
                bbCeilingBoss[x].Min.Y += i;
                bbCeilingBoss[x].Max.Y += i;
            }

            // Walls
            for (int x = 0; x < bbWalls.Length; x++)
            {
                bbWalls[x].Min.Y += i;
                bbWalls[x].Max.Y += i;
            }

            // Walls; boss
            for (int x = 0; x < bbWallsBoss.Length; x++)
            {
                bbWallsBoss[x].Min.Y += i;
                bbWallsBoss[x].Max.Y += i;
            }

            // thick boundary lines
            // level 1
            for (int x = 0; x < bbThickLevel1.Length; x++)
            {
                // The thick boundary arrays get the same offset here, but
                // RaiseBoundingBoxesAtStart leaves them untouched.
                bbThickLevel1[x].Min.Y += i;
                bbThickLevel1[x].Max.Y += i;
            }

            // level 2
            for (int x = 0; x < bbThickLevel2.Length; x++)
            {
                bbThickLevel2[x].Min.Y += i;
                bbThickLevel2[x].Max.Y += i;
            }

            // level 3
            for (int x = 0; x < bbThickLevel3.Length; x++)
            {
                bbThickLevel3[x].Min.Y += i;
                bbThickLevel3[x].Max.Y += i;
            }

            // level 4
            for (int x = 0; x < bbThickLevel4.Length; x++)
            {
                bbThickLevel4[x].Min.Y += i;
                bbThickLevel4[x].Max.Y += i;
            }

            // level 5
            for (int x = 0; x < bbThickLevel5.Length; x++)
            {
                bbThickLevel5[x].Min.Y += i;
                bbThickLevel5[x].Max.Y += i;
            }

            // level 6
            for (int x = 0; x < bbThickLevel6.Length; x++)
            {
                bbThickLevel6[x].Min.Y += i;
                bbThickLevel6[x].Max.Y += i;
            }

            // level 7
            for (int x = 0; x < bbThickLevel7.Length; x++)
            {
                bbThickLevel7[x].Min.Y += i;
                bbThickLevel7[x].Max.Y += i;
            }

            // level 8
            for (int x = 0; x < bbThickLevel8.Length; x++)
            {
                bbThickLevel8[x].Min.Y += i;
                bbThickLevel8[x].Max.Y += i;
            }

            // level 9
            for (int x = 0; x < bbThickLevel9.Length; x++)
            {
                bbThickLevel9[x].Min.Y += i;
                bbThickLevel9[x].Max.Y += i;
            }

            // level 10
            for (int x = 0; x < bbThickLevel10.Length; x++)
            {
                bbThickLevel10[x].Min.Y += i;
                bbThickLevel10[x].Max.Y += i;
            }

            // bounding boxes used for teleport
            bbTeleport1.Min.Y += i;
            // The teleport boxes are single fields, not arrays, so they are shifted one at a time.
            // Leaving them out would keep them at the old height while the rest of the level
            // moves.
            bbTeleport1.Max.Y += i;

            bbTeleport2.Min.Y += i;
            bbTeleport2.Max.Y += i;
        }

        // Raises only the boss level bounding boxes
        private void RaiseBoundingBoxesAtStart(int i)
        {
            // Level boss
            for (int x = 0; x < bbLevelBoss.Length; x++)
            {
                // Only the three boss arrays move here. The regular level, thick boundary and
                // teleport boxes keep their current height.
                bbLevelBoss[x].Min.Y += i;
                bbLevelBoss[x].Max.Y += i;
            }

            // Ceiling; boss
            for (int x = 0; x < bbCeilingBoss.Length; x++)
            {
                bbCeilingBoss[x].Min.Y += i;
                bbCeilingBoss[x].Max.Y += i;
            }

            // Walls; boss
            for (int x = 0; x < bbWallsBoss.Length; x++)
            {
                bbWallsBoss[x].Min.Y += i;
                bbWallsBoss[x].Max.Y += i;
            }
        }

        // -----------

        // Activates numerical damage item
        private void ActivateDamageItem(Vector3 position, int number, Color color)
        {
            // Linear scan for the first entry whose active flag is false; for example, if entries
            // 0 and 1 are active and 2 is free, entry 2 is reused.
            for (int x = 0; x < damageItemList.Count; x++)
            {
                if (damageItemList[x].active == false)
                {
                    damageItemList[x].Activate(position, number, color);
                    // Setting x to Count ends the loop right after the first reuse, so one call
                    // activates at most one item.
                    x = damageItemList.Count;
                }
            }
        }

        // Activates texture damage item
        private void ActivateDamageItem(Vector3 position, Color color)
        {
            for (int x = 0; x < damageItemList.Count; x++)
            {
                if (damageItemList[x].active == false)
                {
                    // This overload sets boolResist and does not touch the item's number, so the
                    // number from its last numeric use remains.
                    damageItemList[x].Activate(position, color);
                    x = damageItemList.Count;
                }
            }
        }

        // Activates bacteria spit
        public void ActivateBacteriaSpit(Vector3 position, Vector3 direction, int damage, int level)
        {
            // This helper is public, unlike the damage item helpers, so code outside this class
            // can spawn spit through the pool.
            for (int x = 0; x < bacteriaSpitList.Count; x++)
            {
                if (bacteriaSpitList[x].active == false)
                {
                    // BacteriaSpit.Activate adds level to damage and resets lifetime to 2000.
                    bacteriaSpitList[x].Activate(position, direction, damage, level);
                    x = bacteriaSpitList.Count;
                }
            }
        }
    }
}
