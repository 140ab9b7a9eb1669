/*
 * Holds fixed stat tables indexed by level bracket, as public static int arrays on a struct so
 * they are read without creating an instance. There are eight families, four player-side
 * (physical, electric, poison, radiation) and four bacteria-side, each with one array for levels
 * 1–4, 5–9, 10–14, 15–19, 20–24, 25–29 and 30. A caller picks the array for its bracket and reads
 * a stat by column index. All arrays within a family share a length, so a column means the same
 * stat in every bracket.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Infected
{
    /// <summary>
    /// Holds stat tables for each level range.
    /// </summary>
    struct GainLevel
    {  
        #region Physical

        //0: battery holdout time
        //1: tennis ball holdout time
        //2: 2 - nano infect: stuff in bubble damage
        //3: 3 - repel: nano strength
        //4: 4 - motion detector time
        //5: 5 - shock battery survivalTime
        //6: 6 - tennis ball holdout time, battery 4x holdout time

        public static int[] physicalLevel1to4 = { 10, 11, 1, 1, 1, 1, 2};        
        /// <summary>
        /// Same column layout as the 1–4 row; in every physical column the value never decreases
        /// from one bracket to the next.
        /// </summary>
        public static int[] physicalLevel5to9 = { 26, 28, 2, 3, 2, 3, 3};
        public static int[] physicalLevel10to14 = { 44, 46, 4, 5, 3, 4, 6};
        /// <summary>
        /// Columns 0 and 1 repeat the 10–14 values; only columns 2 to 6 grow in this bracket.
        /// </summary>
        public static int[] physicalLevel15to19 = { 44, 46, 7, 8, 6, 7, 10};
        public static int[] physicalLevel20to24 = { 68, 70, 11, 12, 8, 9, 15};
        public static int[] physicalLevel25to29 = { 92, 94, 16, 17, 10, 11, 21};
        public static int[] physicalLevel30 = { 144, 146, 27, 28, 12, 13, 33};
        #endregion Physical

        #region Electric
        /// <summary>
        /// Copies the physical rows exactly, column for column; the poison and radiation families
        /// do the same, so a change to one family has to be made in each of the others separately.
        /// </summary>
        public static int[] electricLevel1to4 = { 10, 11, 1, 1, 1, 1, 2 }; 
        public static int[] electricLevel5to9 = { 26, 28, 2, 3, 2, 3, 3 };
        public static int[] electricLevel10to14 = { 44, 46, 4, 5, 3, 4, 6 };
        public static int[] electricLevel15to19 = { 44, 46, 7, 8, 6, 7, 10 };
        public static int[] electricLevel20to24 = { 68, 70, 11, 12, 8, 9, 15 };
        public static int[] electricLevel25to29 = { 92, 94, 16, 17, 10, 11, 21 };
        public static int[] electricLevel30 = { 144, 146, 27, 28, 12, 13, 33 };
        #endregion Electric

        #region Poison
        public static int[] poisonLevel1to4 = { 10, 11, 1, 1, 1, 1, 2 }; 
        public static int[] poisonLevel5to9 = { 26, 28, 2, 3, 2, 3, 3 };
        public static int[] poisonLevel10to14 = { 44, 46, 4, 5, 3, 4, 6 };
        public static int[] poisonLevel15to19 = { 44, 46, 7, 8, 6, 7, 10 };
        public static int[] poisonLevel20to24 = { 68, 70, 11, 12, 8, 9, 15 };
        public static int[] poisonLevel25to29 = { 92, 94, 16, 17, 10, 11, 21 };
        public static int[] poisonLevel30 = { 144, 146, 27, 28, 12, 13, 33 };
        #endregion Poison

        #region Radiation
        public static int[] radiationLevel1to4 = { 10, 11, 1, 1, 1, 1, 2 };
        public static int[] radiationLevel5to9 = { 26, 28, 2, 3, 2, 3, 3 };
        public static int[] radiationLevel10to14 = { 44, 46, 4, 5, 3, 4, 6 };
        public static int[] radiationLevel15to19 = { 44, 46, 7, 8, 6, 7, 10 };
        public static int[] radiationLevel20to24 = { 68, 70, 11, 12, 8, 9, 15 };
        public static int[] radiationLevel25to29 = { 92, 94, 16, 17, 10, 11, 21 };
        public static int[] radiationLevel30 = { 144, 146, 27, 28, 12, 13, 33 };
        #endregion

        #region Bacteria Physical
        //0: shots
        //1: level
        //2: size bonus
        //3: achieved size

        public static int[] bacteriaPhysicalLevel1to4 = { 4, 1, 2, 140 };
        /// <summary>
        /// Column 1 runs 1 to 7 across the seven rows in bracket order.
        /// </summary>
        public static int[] bacteriaPhysicalLevel5to9 = { 8, 2, 6, 170 };
        public static int[] bacteriaPhysicalLevel10to14 = { 12, 3, 10, 200 };
        public static int[] bacteriaPhysicalLevel15to19 = { 17, 4, 22, 240 };
        public static int[] bacteriaPhysicalLevel20to24 = { 23, 5, 25, 300 };
        public static int[] bacteriaPhysicalLevel25to29 = { 30, 6, 32, 340 };
        public static int[] bacteriaPhysicalLevel30 = { 45, 7, 44, 400 };
        #endregion Bacteria Physical

        #region Bacteria Electric
        /// <summary>
        /// Six columns, not four; columns 1 and 2 match the bacteria physical row of the same
        /// bracket, column 0 is smaller in every bracket, and the last column runs 120 to 250
        /// across brackets.
        /// </summary>
        public static int[] bacteriaElectricLevel1to4 = { 2, 1, 2, 10, 105, 120};
        public static int[] bacteriaElectricLevel5to9 = { 5, 2, 6, 15, 110, 130};
        public static int[] bacteriaElectricLevel10to14 = { 9, 3, 10, 20, 115, 150 };
        /// <summary>
        /// Column 4 reaches 120 here and stays at 120 for every later bracket.
        /// </summary>
        public static int[] bacteriaElectricLevel15to19 = { 14, 4, 22, 25, 120, 170 };
        public static int[] bacteriaElectricLevel20to24 = { 20, 5, 25, 30, 120, 190 };
        public static int[] bacteriaElectricLevel25to29 = { 27, 6, 32, 35, 120, 220 };
        public static int[] bacteriaElectricLevel30 = { 37, 7, 44, 40, 120, 250 };
        #endregion Bacteria Electric

        #region Bacteria Poison
        /// <summary>
        /// Seven columns; columns 0 to 2 and the last column equal those of the bacteria electric
        /// row for the same bracket.
        /// </summary>
        public static int[] bacteriaPoisonLevel1to4 = { 2, 1, 2, 1, 2, 0, 120};
        public static int[] bacteriaPoisonLevel5to9 = { 5, 2, 6, 1, 4, 5, 130};
        public static int[] bacteriaPoisonLevel10to14 = { 9, 3, 10, 2, 6, 10, 150 };
        public static int[] bacteriaPoisonLevel15to19 = { 14, 4, 22, 3, 8, 15, 170 };
        public static int[] bacteriaPoisonLevel20to24 = { 20, 5, 25, 4, 10, 20, 190 };
        public static int[] bacteriaPoisonLevel25to29 = { 27, 6, 32, 5, 12, 25, 220 };
        public static int[] bacteriaPoisonLevel30 = { 37, 7, 44, 10, 15, 30, 250 };
        #endregion Bacteria Poison

        #region Bacteria Radiation
        /// <summary>
        /// Shares columns 0 to 2 and the last column with bacteria poison; columns 4 and 5 are 0 in
        /// this first bracket only.
        /// </summary>
        public static int[] bacteriaRadiationLevel1to4 = { 2, 1, 2, 10, 0, 0, 120}; 
        public static int[] bacteriaRadiationLevel5to9 = { 5, 2, 6, 20, 20, 10, 130};
        public static int[] bacteriaRadiationLevel10to14 = { 9, 3, 10, 30, 40, 20, 150 };
        public static int[] bacteriaRadiationLevel15to19 = { 14, 4, 22, 40, 60, 30, 170 };
        public static int[] bacteriaRadiationLevel20to24 = { 20, 5, 25, 60, 80, 40, 190 };
        public static int[] bacteriaRadiationLevel25to29 = { 27, 6, 32, 80, 100, 50, 220 };
        public static int[] bacteriaRadiationLevel30 = { 37, 7, 44, 100, 120, 60, 250 };
        #endregion
    }
}
