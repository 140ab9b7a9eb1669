using System;
using System.Collections.Generic;
using System.IO;
using StbTrueTypeSharp;

namespace PlaceholderContent
{
    // A SpriteFont of the printable ASCII characters, rasterised from DejaVu Sans (Debian's
    // fonts-dejavu-core) with StbTrueTypeSharp: glyphs white with alpha, premultiplied.
    static class Fonts
    {
        const string Regular = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
        const string Bold = "/usr/share/fonts/truetype/dejavu/DejaVuSans-Bold.ttf";

        // Pixel height (ascent to descent) and weight of each font, by how the code uses it. The
        // game scales most text by screen height / 1080, so these are sizes on a 1080-line screen.
        static readonly Dictionary<string, (int Size, bool Bold)> Styles = new Dictionary<string, (int, bool)>
        {
            ["AJ"] = (64, true),                // main menu items, "all players infected"
            ["AJBig"] = (96, true),             // "LOADING" across the screen
            ["AJsmall"] = (28, true),           // quiz and weapon shop
            ["TBP"] = (24, false),              // small menu text, quiz text
            ["TBPBig"] = (40, false),           // credits, player names, "press A"
            ["TBPLarge"] = (32, true),          // level numbers on the ability marks
            ["TBPScoreMenu"] = (36, false),     // score board
            ["QuizFont"] = (28, false),         // answers in the weapon shop
            ["RegenerationFont"] = (24, false), // floating numbers, names over the players
            ["LevelNumberFont"] = (48, true),
            ["AbilityFont"] = (24, false),
            ["LevelUpFont"] = (36, true),       // floating "level up" texts
            ["PlayerGuiFont"] = (36, false),    // player boxes (scaled with them), damage numbers
            ["Arial"] = (16, false),            // Game1's debug text
            ["New"] = (20, false),
        };

        const char First = ' ';
        const char Last = '~';

        public static unsafe void Write(Xnb xnb, string name)
        {
            (int Size, bool Bold) style;
            if (!Styles.TryGetValue(Path.GetFileName(name), out style))
            {
                style = (24, false);
                Console.WriteLine("PlaceholderContent: no size chosen for font " + name + ", using 24 px");
            }
            string ttf = style.Bold ? Bold : Regular;
            if (!File.Exists(ttf))
                throw new FileNotFoundException(ttf + " is missing: install Debian's fonts-dejavu-core");

            StbTrueType.stbtt_fontinfo font = StbTrueType.CreateFont(File.ReadAllBytes(ttf), 0);
            float scale = StbTrueType.stbtt_ScaleForPixelHeight(font, style.Size);
            int ascent, descent, lineGap;
            StbTrueType.stbtt_GetFontVMetrics(font, &ascent, &descent, &lineGap);
            int baseline = (int)Math.Ceiling(ascent * scale);
            int lineSpacing = (int)Math.Ceiling((ascent - descent + lineGap) * scale);

            // Glyph boxes are laid out in rows across a texture 512 or 1024 pixels wide.
            int width = style.Size > 40 ? 1024 : 512;
            int count = Last - First + 1;
            int[] x0 = new int[count], y0 = new int[count], x1 = new int[count], y1 = new int[count];
            int[] boxX = new int[count], boxY = new int[count];
            int penX = 1, penY = 1, rowHeight = 0;
            for (int i = 0; i < count; i++)
            {
                int a, b, c, d;
                StbTrueType.stbtt_GetCodepointBitmapBox(font, First + i, scale, scale, &a, &b, &c, &d);
                x0[i] = a;
                y0[i] = b;
                x1[i] = Math.Max(c, a);
                y1[i] = Math.Max(d, b);
                if (penX + x1[i] - x0[i] + 1 > width)
                {
                    penX = 1;
                    penY += rowHeight + 1;
                    rowHeight = 0;
                }
                boxX[i] = penX;
                boxY[i] = penY;
                penX += x1[i] - x0[i] + 1;
                rowHeight = Math.Max(rowHeight, y1[i] - y0[i]);
            }
            int height = penY + rowHeight + 1;

            byte[] alpha = new byte[width * height];
            fixed (byte* pixels = alpha)
            {
                for (int i = 0; i < count; i++)
                {
                    if (x1[i] > x0[i] && y1[i] > y0[i])
                        StbTrueType.stbtt_MakeCodepointBitmap(font, pixels + boxY[i] * width + boxX[i],
                            x1[i] - x0[i], y1[i] - y0[i], width, scale, scale, First + i);
                }
            }
            byte[] rgba = new byte[width * height * 4];
            for (int p = 0; p < alpha.Length; p++)
                rgba[4 * p] = rgba[4 * p + 1] = rgba[4 * p + 2] = rgba[4 * p + 3] = alpha[p];

            BinaryWriter w = xnb.Body;
            xnb.Object("Microsoft.Xna.Framework.Content.SpriteFontReader");
            xnb.Texture(width, height, rgba);

            // Boxes in the texture, then the same boxes placed from the pen at the top of the line.
            string rectangles = "Microsoft.Xna.Framework.Content.ListReader`1[[Microsoft.Xna.Framework.Rectangle, MonoGame.Framework]]";
            xnb.Reader("Microsoft.Xna.Framework.Content.RectangleReader");
            for (int list = 0; list < 2; list++)
            {
                xnb.Object(rectangles);
                w.Write(count);
                for (int i = 0; i < count; i++)
                {
                    w.Write(list == 0 ? boxX[i] : 0);
                    w.Write(list == 0 ? boxY[i] : baseline + y0[i]);
                    w.Write(x1[i] - x0[i]);
                    w.Write(y1[i] - y0[i]);
                }
            }

            xnb.Reader("Microsoft.Xna.Framework.Content.CharReader");
            xnb.Object("Microsoft.Xna.Framework.Content.ListReader`1[[System.Char, System.Private.CoreLib]]");
            w.Write(count);
            for (int i = 0; i < count; i++)
                w.Write((char)(First + i));

            w.Write(lineSpacing);
            w.Write(0f);

            // Left bearing, width and right bearing: together the advance to the next glyph.
            xnb.Reader("Microsoft.Xna.Framework.Content.Vector3Reader");
            xnb.Object("Microsoft.Xna.Framework.Content.ListReader`1[[Microsoft.Xna.Framework.Vector3, MonoGame.Framework]]");
            w.Write(count);
            for (int i = 0; i < count; i++)
            {
                int advance, leftBearing;
                StbTrueType.stbtt_GetCodepointHMetrics(font, First + i, &advance, &leftBearing);
                w.Write((float)x0[i]);
                w.Write((float)(x1[i] - x0[i]));
                w.Write(advance * scale - x1[i]);
            }

            // Characters outside ASCII show as '?' rather than throw.
            w.Write(true);
            w.Write('?');
        }
    }
}
