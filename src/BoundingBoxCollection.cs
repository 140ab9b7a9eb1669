/*
 * Holds the game's fixed collision geometry as public static XNA BoundingBox values, set up by
 * field initializers before the type is first used. It contains two single teleport boxes, a frame
 * of side walls, floor and ceiling with an identical copy for the boss stage, and one array of
 * boxes per level. Most levels also have a "thick" array that repeats a subset of that level's
 * boxes; level 10's thick array is empty and the boss level has none. There are no methods, so
 * callers read the fields directly and run their own intersection tests. The fields are neither
 * readonly nor copied out, so a caller that reassigns a field or writes into an array element
 * changes it for every other reader.
 */
using Microsoft.Xna.Framework;

namespace Infected
{
    /// <summary>
    /// Works only as a static container: every member is static, so an instance of the struct would
    /// carry no data. All arrays share one coordinate space. Across the shown boxes, x runs from
    /// -256 to 254 and y from -3 to 240. Most boxes span z -5 to 4, but some large blocks reach
    /// further in z: level 2's side blocks run from -37 to 36, and level 9's large blocks run from
    /// -26 to 25. Each box is built from its minimum corner first and its maximum corner second,
    /// which is the argument order the XNA constructor expects.
    /// </summary>
    struct BoundingBoxCollection
    {
        // TELEPORT BOXES
        public static BoundingBox bbTeleport1 = new BoundingBox(new Vector3(125, 0, -4), new Vector3(145, 10, 4));
        /// <summary>
        /// Second teleport volume, 10 wide and 20 tall, spanning x 170 to 180 and y 220 to 240. Its
        /// bottom face at y 220 meets the top face of the ceiling slab, so it lies above the walled
        /// interior. By contrast, bbTeleport1 covers y 0 to 10 over x 125 to 145 and so overlaps
        /// the floor slab, which runs from y 0 to 9. Both teleport boxes use z -4 to 4, which fits
        /// inside the wall depth of -5 to 4.
        /// </summary>
        public static BoundingBox bbTeleport2 = new BoundingBox(new Vector3(170, 220, -4), new Vector3(180, 240, 4));

        // TRAVERSE Z BOUNDING BOXES
        public static BoundingBox[] bbWalls = new BoundingBox[] 
        {
           new BoundingBox(new Vector3(-208, 9, -5),new Vector3(-190, 211, 4)),
           new BoundingBox(new Vector3(198, 9, -5),new Vector3(216, 211, 4)),
           new BoundingBox(new Vector3(-208, 0, -6),new Vector3(217, 9, 4)),
        };

        /// <summary>
        /// Single slab across the top of the frame, spanning y 211 to 220 over x -208 to 217, the
        /// same x reach as the floor slab in bbWalls. With bbWalls it closes the frame: the side
        /// walls start at y 9, where the floor ends, and stop at y 211, where the ceiling begins.
        /// That leaves an open interior from x -190 to 198 and y 9 to 211, which is 388 by 202
        /// units. Because the ceiling is kept in its own array, a caller can test it apart from the
        /// sides and floor.
        /// </summary>
        public static BoundingBox[] bbCeiling = new BoundingBox[]
        {
            new BoundingBox(new Vector3(-208, 211, -6),new Vector3(217, 220, 4)),
        };

        /// <summary>
        /// Holds the same three boxes as bbWalls in the same order: left wall, right wall, then
        /// floor slab. It is a separate array object, so a write into one array does not show up in
        /// the other. As long as nothing writes to either array, testing against this one or
        /// against bbWalls gives the same result.
        /// </summary>
        public static BoundingBox[] bbWallsBoss = new BoundingBox[] 
        {
           new BoundingBox(new Vector3(-208, 9, -5),new Vector3(-190, 211, 4)),
           new BoundingBox(new Vector3(198, 9, -5),new Vector3(216, 211, 4)),
           new BoundingBox(new Vector3(-208, 0, -6),new Vector3(217, 9, 4)),
        };

        /// <summary>
        /// Matches bbCeiling box for box, but in its own array. The per-level arrays that follow
        /// appear in the order 6, 1, 3, 4, 5, 2, 7, 8, 9, 10 and then the boss level. Their small
        /// boxes are mostly 17 units wide and 4 or 5 tall, for example level 1's box from (-47, 24)
        /// to (-30, 29). Larger boxes such as (-143, 25) to (-58, 43) are 85 wide. Each thick array
        /// repeats some boxes from its level's array, so those boxes are tested again by any caller
        /// that checks both arrays.
        /// </summary>
        public static BoundingBox[] bbCeilingBoss = new BoundingBox[]
        {
            new BoundingBox(new Vector3(-208, 211, -6),new Vector3(217, 220, 4)),
        };

        // LEVEL 6 BOUNDING BOX
        public static BoundingBox[] bblevel6 = new BoundingBox[] 
        {
            new BoundingBox(new Vector3(-190, 9, -5),new Vector3(-136, 88, 4)),

            new BoundingBox(new Vector3(-135, 62, -5),new Vector3(-118, 67, 4)), 
            new BoundingBox(new Vector3(-191, 129, -5),new Vector3(-163, 137, 4)), 

            new BoundingBox(new Vector3(-56, 41, -5),new Vector3(28, 60, 4)), 
            new BoundingBox(new Vector3(54, 41, -5),new Vector3(139, 60, 4)), 
            new BoundingBox(new Vector3(-135, 28, -5),new Vector3(-118, 33, 4)), 
            
            new BoundingBox(new Vector3(-94, 46, -5),new Vector3(-77, 51, 4)), 
            new BoundingBox(new Vector3(-94, 83, -5),new Vector3(-77, 87, 4)), 
            new BoundingBox(new Vector3(-92, 111, -5),new Vector3(-75, 115, 4)), 

            new BoundingBox(new Vector3(-165, 126, -5),new Vector3(-137, 135, 4)), 
            new BoundingBox(new Vector3(-141, 122, -5),new Vector3(-113, 130, 4)), 
            
            new BoundingBox(new Vector3(-128, 99, -5),new Vector3(-111, 103, 4)),
            new BoundingBox(new Vector3(131, 121, -5),new Vector3(149, 126, 4)), 
            
            new BoundingBox(new Vector3(-78, 174, -5),new Vector3(7, 192, 4)),
            new BoundingBox(new Vector3(21, 174, -5),new Vector3(105, 192, 4)),
            
            new BoundingBox(new Vector3(-175, 154, -5),new Vector3(-158, 158, 4)), 
            new BoundingBox(new Vector3(-143, 165, -5),new Vector3(-126, 170, 4)),
            new BoundingBox(new Vector3(-111, 177, -5),new Vector3(-94, 182, 4)),
        };

        // LEVEL 6 THICK BOUNDING BOX
        public static BoundingBox[] bblevel6thick = new BoundingBox[] 
        {
            new BoundingBox(new Vector3(-56, 41, -5),new Vector3(28, 60, 4)),
            new BoundingBox(new Vector3(54, 41, -5),new Vector3(139, 60, 4)), 
            
            new BoundingBox(new Vector3(-78, 174, -5),new Vector3(7, 192, 4)), 
            new BoundingBox(new Vector3(21, 174, -5),new Vector3(105, 192, 4)),
        };


        // LEVEL 1 BOUNDING BOX
        public static BoundingBox[] bblevel1 = new BoundingBox[]{ 
            new BoundingBox(new Vector3(-143, 25, -5),new Vector3(-58, 43, 4)),
            new BoundingBox(new Vector3(-47, 24, -5),new Vector3(-30, 29, 4)),
            new BoundingBox(new Vector3(27, 24, -5),new Vector3(45, 29, 4)), 
            new BoundingBox(new Vector3(57, 25, -5),new Vector3(142, 43, 4)), 
            
            new BoundingBox(new Vector3(91, 57, -5),new Vector3(108, 62, 4)),
            new BoundingBox(new Vector3(61, 67, -5),new Vector3(78, 72, 4)),
            new BoundingBox(new Vector3(-43, 70, -5),new Vector3(42, 89, 4)), 
            new BoundingBox(new Vector3(-79, 67, -5),new Vector3(-62, 72, 4)),
            new BoundingBox(new Vector3(-109, 57, -5),new Vector3(-92, 62, 4)),
            
            new BoundingBox(new Vector3(-69, 107, -5),new Vector3(-52, 112, 4)),
            new BoundingBox(new Vector3(-99, 127, -5),new Vector3(-82, 132, 4)),
            new BoundingBox(new Vector3(-193, 130, -5),new Vector3(-108, 149, 4)),
            
            new BoundingBox(new Vector3(-93, 170, -5),new Vector3(-8, 189, 4)),
            new BoundingBox(new Vector3(-139, 167, -5),new Vector3(-122, 172, 4)),
            new BoundingBox(new Vector3(7, 170, -5),new Vector3(92, 189, 4)),
            
            new BoundingBox(new Vector3(111, 167, -5),new Vector3(128, 172, 4)),
            
            new BoundingBox(new Vector3(117, 130, -5),new Vector3(202, 149, 4)),
            new BoundingBox(new Vector3(91, 127, -5),new Vector3(108, 132, 4)),
            new BoundingBox(new Vector3(61, 107, -5),new Vector3(78, 112, 4)),
        };

        // LEVEL 1 THICK BOUNDING BOX
        public static BoundingBox[] bblevel1thick = new BoundingBox[]{ 
            new BoundingBox(new Vector3(-143, 25, -5),new Vector3(-58, 43, 4)),
            new BoundingBox(new Vector3(57, 25, -5),new Vector3(142, 43, 4)), 

            new BoundingBox(new Vector3(-43, 70, -5),new Vector3(42, 89, 4)), 
            new BoundingBox(new Vector3(-193, 130, -5),new Vector3(-108, 149, 4)),
            
            new BoundingBox(new Vector3(-93, 170, -5),new Vector3(-8, 189, 4)), 
            new BoundingBox(new Vector3(7, 170, -5),new Vector3(92, 189, 4)),
        
            new BoundingBox(new Vector3(117, 130, -5),new Vector3(202, 149, 4)),
        };

        // LEVEL 3 BOUNDING BOX
        public static BoundingBox[] bblevel3 = new BoundingBox[]{
            new BoundingBox(new Vector3(-199, 119, -5),new Vector3(-170, 127, 4)),
            new BoundingBox(new Vector3(73, 55, -5),new Vector3(91, 59, 4)),
            new BoundingBox(new Vector3(-43, 74, -5),new Vector3(41, 93, 4)),
            new BoundingBox(new Vector3(122, 32, -5),new Vector3(139, 37, 4)),
            
            new BoundingBox(new Vector3(-94, 46, -5),new Vector3(-77, 51, 4)),
            new BoundingBox(new Vector3(-99, 87, -5),new Vector3(-82, 92, 4)),
            new BoundingBox(new Vector3(-1, 131, -5),new Vector3(16, 135, 4)),
            new BoundingBox(new Vector3(120, 95, -5),new Vector3(138, 99, 4)),
            
            new BoundingBox(new Vector3(60, 113, -5),new Vector3(77, 117, 4)),
            new BoundingBox(new Vector3(-122, 138, -4),new Vector3(-38, 157, 5)),
            new BoundingBox(new Vector3(-24, 169, -5),new Vector3(60, 188, 4)),
            
            new BoundingBox(new Vector3(102, 135, -5),new Vector3(120, 139, 4)),
            new BoundingBox(new Vector3(74, 157, -5),new Vector3(91, 161, 4)),
            new BoundingBox(new Vector3(120, 139, -5),new Vector3(204, 157, 4)),
            new BoundingBox(new Vector3(-192, 6, -5),new Vector3(-136, 90, 4)),
            
            new BoundingBox(new Vector3(152, 46, -5),new Vector3(170, 60, 4)),
            new BoundingBox(new Vector3(166, 58, -5),new Vector3(198, 85, 4)),
            new BoundingBox(new Vector3(-142, 34, -5),new Vector3(-58, 52, 4)),

        };

        // LEVEL 3 THICK BOUNDING BOX
        public static BoundingBox[] bblevel3thick = new BoundingBox[]{
            new BoundingBox(new Vector3(-43, 74, -5),new Vector3(41, 93, 4)),
            new BoundingBox(new Vector3(-122, 138, -4),new Vector3(-38, 157, 5)),
            new BoundingBox(new Vector3(-24, 169, -5),new Vector3(60, 188, 4)),
            new BoundingBox(new Vector3(120, 139, -5),new Vector3(204, 157, 4)),
            new BoundingBox(new Vector3(152, 46, -5),new Vector3(170, 60, 4)),
            new BoundingBox(new Vector3(166, 58, -5),new Vector3(198, 85, 4)),
            new BoundingBox(new Vector3(-142, 34, -5),new Vector3(-58, 52, 4)),
        };

        // Level 4 collision boxes
        public static BoundingBox[] bblevel4 = new BoundingBox[]{
            new BoundingBox(new Vector3(-110, 51, -7),new Vector3(-81, 60, 6)),
            new BoundingBox(new Vector3(-199, 110, -7),new Vector3(-170, 119, 6)),
            new BoundingBox(new Vector3(-2, 104, -6),new Vector3(15, 109, 5)),
            new BoundingBox(new Vector3(171, 109, -7),new Vector3(200, 118, 6)),
            new BoundingBox(new Vector3(104, 54, -6),new Vector3(121, 59, 5)),
            new BoundingBox(new Vector3(124, 28, -6),new Vector3(141, 33, 5)),
            new BoundingBox(new Vector3(-140, 28, -6),new Vector3(-123, 33, 5)),
            new BoundingBox(new Vector3(-147, 124, -19),new Vector3(-40, 148, 18)),
            new BoundingBox(new Vector3(-52, 164, -19),new Vector3(57, 188, 18)),
            new BoundingBox(new Vector3(43, 120, -19),new Vector3(155, 147, 18)),
            new BoundingBox(new Vector3(-31, 41, -15),new Vector3(51, 60, 14)),
            new BoundingBox(new Vector3(-72, 73, -11),new Vector3(-14, 86, 10)),
            new BoundingBox(new Vector3(32, 73, -11),new Vector3(93, 87, 10)),
            new BoundingBox(new Vector3(146, 11, -19),new Vector3(254, 91, 18)),
            new BoundingBox(new Vector3(-256, 14, -19),new Vector3(-138, 90, 18)),
        };

        // Level 4 thick collision boxes
        public static BoundingBox[] bblevel4thick = new BoundingBox[]{
            new BoundingBox(new Vector3(-147, 124, -19),new Vector3(-40, 148, 18)),
            new BoundingBox(new Vector3(-52, 164, -19),new Vector3(57, 188, 18)),
            new BoundingBox(new Vector3(43, 120, -19),new Vector3(155, 147, 18)),
            new BoundingBox(new Vector3(-31, 41, -15),new Vector3(51, 60, 14)),
            new BoundingBox(new Vector3(-72, 73, -11),new Vector3(-14, 86, 10)),
            new BoundingBox(new Vector3(32, 73, -11),new Vector3(93, 87, 10)),
            new BoundingBox(new Vector3(146, 11, -19),new Vector3(254, 91, 18)),
            new BoundingBox(new Vector3(124, 28, -6),new Vector3(141, 33, 5)),
            new BoundingBox(new Vector3(-256, 14, -19),new Vector3(-138, 90, 18)),
        };
        
        // LEVEL 5 BOUNDING BOX
        public static BoundingBox[] bblevel5 = new BoundingBox[]{ 
            new BoundingBox(new Vector3(19, 157, -5),new Vector3(36, 161, 4)),
            new BoundingBox(new Vector3(-36, 141, -7),new Vector3(1, 149, 5)),
            new BoundingBox(new Vector3(15, 118, -5),new Vector3(42, 123, 4)),
            new BoundingBox(new Vector3(-25, 101, -5),new Vector3(-8, 105, 4)),
            new BoundingBox(new Vector3(20, 87, -5),new Vector3(38, 91, 4)),
            new BoundingBox(new Vector3(21, 49, -5),new Vector3(38, 53, 4)),           
            new BoundingBox(new Vector3(-29, 60, -5),new Vector3(-1, 68, 4)),
            new BoundingBox(new Vector3(-26, 28, -5),new Vector3(-9, 33, 4)),
            new BoundingBox(new Vector3(-192, 126, -5),new Vector3(-168, 134, 4)),
            new BoundingBox(new Vector3(145, 10, -5),new Vector3(212, 89, 4)),
            new BoundingBox(new Vector3(57, 158, -6),new Vector3(159, 180, 5)),
            new BoundingBox(new Vector3(-158, 153, -6),new Vector3(-57, 175, 5)),
            new BoundingBox(new Vector3(-203, 10, -5),new Vector3(-137, 89, 4)),
        };

        // LEVEL 5 THICK BOUNDING BOX
        public static BoundingBox[] bblevel5thick = new BoundingBox[]{ 
            new BoundingBox(new Vector3(145, 10, -5),new Vector3(212, 89, 4)),
            new BoundingBox(new Vector3(57, 158, -6),new Vector3(159, 180, 5)),
            new BoundingBox(new Vector3(-158, 153, -6),new Vector3(-57, 175, 5)),
            new BoundingBox(new Vector3(-203, 10, -5),new Vector3(-137, 89, 4)),
        };

        // LEVEL 2 BOUNDING BOX
        public static BoundingBox[] bblevel2 = new BoundingBox[]{ 
            new BoundingBox(new Vector3(97, 122, -7),new Vector3(136, 131, 6)),
            new BoundingBox(new Vector3(174, 107, -7),new Vector3(218, 115, 6)),
            new BoundingBox(new Vector3(-156, 41, -7),new Vector3(-112, 49, 6)),
            new BoundingBox(new Vector3(-168, 131, -18),new Vector3(53, 163, 17)),
            new BoundingBox(new Vector3(-210, -1, -37),new Vector3(-141, 90, 36)),
            new BoundingBox(new Vector3(-57, 51, -18),new Vector3(159, 83, 17)),
            new BoundingBox(new Vector3(147, -3, -37),new Vector3(216, 88, 36)),
        };

        // LEVEL 2 THICK BOUNDING BOX
        public static BoundingBox[] bblevel2thick = new BoundingBox[]{ 
            new BoundingBox(new Vector3(-168, 131, -18),new Vector3(53, 163, 17)),
            new BoundingBox(new Vector3(-210, -1, -37),new Vector3(-141, 90, 36)),
            new BoundingBox(new Vector3(-57, 51, -18),new Vector3(159, 83, 17)),
            new BoundingBox(new Vector3(147, -3, -37),new Vector3(216, 88, 36)),
        };

        // LEVEL 7 BOUNDING BOX
        public static BoundingBox[] bblevel7 = new BoundingBox[]{ 
            new BoundingBox(new Vector3(71, 166, -5),new Vector3(89, 171, 4)),
            new BoundingBox(new Vector3(129, 138, -5),new Vector3(147, 142, 4)),
            new BoundingBox(new Vector3(187, 109, -5),new Vector3(204, 114, 4)),
            new BoundingBox(new Vector3(-192, 109, -5),new Vector3(-175, 114, 4)),
            new BoundingBox(new Vector3(-77, 166, -5),new Vector3(-60, 171, 4)), 
            new BoundingBox(new Vector3(-134, 138, -5),new Vector3(-117, 142, 4)),
            
            new BoundingBox(new Vector3(-11, 35, -5),new Vector3(6, 39, 4)), 
            new BoundingBox(new Vector3(60, 116, -5),new Vector3(76, 185, 4)), 
            new BoundingBox(new Vector3(-24, 121, -4),new Vector3(41, 135, 3)), 
            new BoundingBox(new Vector3(-61, 116, -5),new Vector3(-45, 185, 4)), 
            
            new BoundingBox(new Vector3(-139, 54, -6),new Vector3(-12, 83, 5)), 
            new BoundingBox(new Vector3(23, 54, -6),new Vector3(150, 83, 5)), 
            new BoundingBox(new Vector3(144, 6, -5),new Vector3(211, 85, 4)), 
            new BoundingBox(new Vector3(-203, 6, -5),new Vector3(-137, 84, 4)), 
        };

        // LEVEL 7 THICK BOUNDING BOX
        public static BoundingBox[] bblevel7thick = new BoundingBox[]{ 
            new BoundingBox(new Vector3(60, 116, -5),new Vector3(76, 185, 4)), 
            new BoundingBox(new Vector3(-24, 121, -4),new Vector3(41, 135, 3)), 
            new BoundingBox(new Vector3(-61, 116, -5),new Vector3(-45, 185, 4)), 
            new BoundingBox(new Vector3(-139, 54, -6),new Vector3(-12, 83, 5)), 
            new BoundingBox(new Vector3(23, 54, -6),new Vector3(150, 83, 5)), 
            new BoundingBox(new Vector3(144, 6, -5),new Vector3(211, 85, 4)), 
            new BoundingBox(new Vector3(-203, 6, -5),new Vector3(-137, 84, 4)), 
        };

        // LEVEL 8 BOUNDING BOX
        public static BoundingBox[] bblevel8 = new BoundingBox[]{ 
            new BoundingBox(new Vector3(175, 107, -5),new Vector3(204, 115, 4)),
            
            new BoundingBox(new Vector3(-6, 45, -6),new Vector3(16, 52, 4)),
            new BoundingBox(new Vector3(-149, 41, -6),new Vector3(-123, 49, 5)),
            new BoundingBox(new Vector3(-68, 45, -6),new Vector3(-46, 52, 4)),
            
            new BoundingBox(new Vector3(-198, 119, -5),new Vector3(-168, 126, 4)),
            new BoundingBox(new Vector3(-196, 7, -5),new Vector3(-148, 88, 4)),
            
            new BoundingBox(new Vector3(-53, 3, -5),new Vector3(1, 89, 4)),
            new BoundingBox(new Vector3(47, 53, -11),new Vector3(148, 82, 9)),
            
            new BoundingBox(new Vector3(145, 4, -5),new Vector3(198, 87, 4)),
            new BoundingBox(new Vector3(-107, 133, -11),new Vector3(105, 162, 9)),
        };

        // LEVEL 8 THICK BOUNDING BOX
        public static BoundingBox[] bblevel8thick = new BoundingBox[]{ 
            new BoundingBox(new Vector3(-196, 7, -5),new Vector3(-148, 88, 4)),
            new BoundingBox(new Vector3(-53, 3, -5),new Vector3(1, 89, 4)),
            new BoundingBox(new Vector3(47, 53, -11),new Vector3(148, 82, 9)),
            new BoundingBox(new Vector3(145, 4, -5),new Vector3(198, 87, 4)),
            new BoundingBox(new Vector3(-107, 133, -11),new Vector3(105, 162, 9)),
        };

        // LEVEL 9 BOUNDING BOX 
        public static BoundingBox[] bblevel9 = new BoundingBox[]{ 
            new BoundingBox(new Vector3(-142, 80, -3),new Vector3(-131, 86, 2)),
            new BoundingBox(new Vector3(-11, 34, -7),new Vector3(7, 39, 6)),
            new BoundingBox(new Vector3(138, 80, -3),new Vector3(149, 86, 2)),
            
            new BoundingBox(new Vector3(144, 132, -26),new Vector3(236, 199, 25)),
            new BoundingBox(new Vector3(18, 136, -26),new Vector3(162, 166, 25)),
            new BoundingBox(new Vector3(-155, 136, -26),new Vector3(-11, 166, 25)),
            new BoundingBox(new Vector3(-230, 130, -26),new Vector3(-138, 202, 25)),
            
            new BoundingBox(new Vector3(-30, 103, -13),new Vector3(33, 116, 12)),
            
            new BoundingBox(new Vector3(-155, 53, -26),new Vector3(-10, 83, 25)),
            new BoundingBox(new Vector3(18, 53, -26),new Vector3(162, 83, 25)),
            
            new BoundingBox(new Vector3(-231, -2, -26),new Vector3(-139, 89, 25)),
            new BoundingBox(new Vector3(146, -3, -26),new Vector3(238, 88, 25)),
        };

        // LEVEL 9 THICK BOUNDING BOX 
        public static BoundingBox[] bblevel9thick = new BoundingBox[]{
            new BoundingBox(new Vector3(144, 132, -26),new Vector3(236, 199, 25)),
            new BoundingBox(new Vector3(18, 136, -26),new Vector3(162, 166, 25)),
            new BoundingBox(new Vector3(-155, 136, -26),new Vector3(-11, 166, 25)),
            new BoundingBox(new Vector3(-230, 130, -26),new Vector3(-138, 202, 25)),
            
            new BoundingBox(new Vector3(-30, 103, -13),new Vector3(33, 116, 12)),
            
            new BoundingBox(new Vector3(-155, 53, -26),new Vector3(-10, 83, 25)),
            new BoundingBox(new Vector3(18, 53, -26),new Vector3(162, 83, 25)),
            
            new BoundingBox(new Vector3(-231, -2, -26),new Vector3(-139, 89, 25)),
            new BoundingBox(new Vector3(146, -3, -26),new Vector3(238, 88, 25)),
        };


        // LEVEL 10 BOUNDING BOX
        public static BoundingBox[] bblevel10 = new BoundingBox[]{
            new BoundingBox(new Vector3(-84, 62, -5),new Vector3(-67, 66, 4)),
            new BoundingBox(new Vector3(-10, 31, -5),new Vector3(8, 36, 4)),
            new BoundingBox(new Vector3(-140, 31, -5),new Vector3(-123, 36, 4)),
            
            new BoundingBox(new Vector3(-10, 98, -5),new Vector3(8, 103, 4)), 
            new BoundingBox(new Vector3(-100, 118, -5),new Vector3(-83, 122, 4)), 
            new BoundingBox(new Vector3(-9, 144, -5),new Vector3(8, 148, 4)), 
            new BoundingBox(new Vector3(75, 63, -5),new Vector3(92, 67, 4)), 
            new BoundingBox(new Vector3(-181, 149, -5),new Vector3(-164, 153, 4)), 
            new BoundingBox(new Vector3(91, 118, -5),new Vector3(109, 122, 4)), 
            new BoundingBox(new Vector3(-84, 179, -5),new Vector3(-67, 184, 4)), 
            
            new BoundingBox(new Vector3(75, 180, -5),new Vector3(92, 184, 4)),
            new BoundingBox(new Vector3(131, 31, -5),new Vector3(148, 36, 4)),
            new BoundingBox(new Vector3(172, 149, -5),new Vector3(189, 153, 4)),
        };

        // LEVEL 10 THICK BOUNDING BOX
        public static BoundingBox[] bblevel10thick = new BoundingBox[]{
        };


        // BOSS LEVEL BOUNDING BOX
        public static BoundingBox[] bbbosslevel = new BoundingBox[]{ 
            new BoundingBox(new Vector3(-140, 32, -5),new Vector3(-123, 36, 4)),
             
            new BoundingBox(new Vector3(-175, 58, -5),new Vector3(-158, 62, 4)), 
            new BoundingBox(new Vector3(-106, 99, -5),new Vector3(-89, 103, 4)), 
            new BoundingBox(new Vector3(-145, 83, -5),new Vector3(-128, 87, 4)), 

             new BoundingBox(new Vector3(99, 99, -5),new Vector3(116, 103, 4)), 
            new BoundingBox(new Vector3(127, 83, -5),new Vector3(144, 87, 4)), 

            new BoundingBox(new Vector3(164, 58, -5),new Vector3(181, 62, 4)), 
            new BoundingBox(new Vector3(131, 32, -5),new Vector3(148, 36, 4)), 
        };
    }
}
