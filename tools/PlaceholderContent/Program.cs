// Placeholder content for Infected: the game's art doesn't exist, so this writes a stand-in .xnb
// for every asset that the code loads through Content.Load<T>("name"), found by scanning the
// game's sources (the list follows the code). Every placeholder is blank, silent or simple by
// design: textures are fully transparent (64x64, or the size the code lays out by, see
// TextureSizes), sound effects are 0.1 s of silence, songs play a 0.1 s silent Ogg Vorbis,
// fonts are printable ASCII rasterised from DejaVu Sans, and models are a lit cube (with
// animation data where the code animates them).
// The files are in the form MonoGame 3.8 DesktopGL reads (see shared/notes/xnb.md).
// Usage: PlaceholderContent <game source folder> <output Content folder>
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace PlaceholderContent
{
    class Asset
    {
        public string Type;
        public string Name;
        public string File;
    }

    // What the code asks of the animated models: clip and bone names, and which source files
    // read a model's Tag as SkinningData.
    class CodeFacts
    {
        public SortedSet<string> Clips = new SortedSet<string>(StringComparer.Ordinal);
        public SortedSet<string> Bones = new SortedSet<string>(StringComparer.Ordinal);
        public HashSet<string> SkinnedFiles = new HashSet<string>();
    }

    static class Program
    {
        static readonly Regex AnyLoad = new Regex(@"\.Load\s*<");
        static readonly Regex LiteralLoad = new Regex(@"\.Load<(\w+)>\((@?)""([^""]*)""\)");
        static readonly Regex Clip = new Regex(@"AnimationClips\[""([^""]+)""\]");
        static readonly Regex Bone = new Regex(@"BoneIndices\[""([^""]+)""\]");

        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: PlaceholderContent <game source folder> <output Content folder>");
                return 2;
            }

            CodeFacts facts = new CodeFacts();
            SortedDictionary<string, Asset> assets = Scan(args[0], facts);
            string outDir = args[1];
            Dictionary<string, int> counts = new Dictionary<string, int>();

            foreach (Asset asset in assets.Values)
            {
                string path = Path.Combine(outDir, asset.Name + ".xnb");
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                Xnb xnb = new Xnb();
                switch (asset.Type)
                {
                    case "Texture2D":
                        (int Width, int Height) size = TextureSize(asset.Name);
                        xnb.Texture(size.Width, size.Height, new byte[size.Width * size.Height * 4]);
                        break;
                    case "SoundEffect":
                        WriteSilence(xnb);
                        break;
                    case "Song":
                        WriteSong(xnb, asset, outDir);
                        break;
                    case "SpriteFont":
                        Fonts.Write(xnb, asset.Name);
                        break;
                    case "Model":
                        Models.Write(xnb, asset, facts);
                        break;
                    default:
                        throw new InvalidDataException(asset.File + ": no placeholder for type " + asset.Type);
                }
                xnb.Save(path);
                counts[asset.Type] = counts.GetValueOrDefault(asset.Type) + 1;
            }

            StringBuilder summary = new StringBuilder("PlaceholderContent: wrote");
            foreach (KeyValuePair<string, int> count in counts)
                summary.Append(" " + count.Value + " " + count.Key);
            Console.WriteLine(summary + " into " + outDir);
            return 0;
        }

        // Pictures that the code lays text or other pictures out on, by their pixel size and
        // offsets drawn on the real picture: each gets a size that fits those offsets (the first
        // prefix that matches; every other texture is 64x64).
        static readonly (string Prefix, int Width, int Height)[] TextureSizes =
        {
            // GameManager.SetUpGui: a player's box is a fifth of the screen wide; on it the name
            // (250,45) and health (right edge at 580) sit on the health bar (225,40 to 650,100),
            // the energy bar reaches 686, the score is at (50,170) and the weapon boxes start at
            // (245,143); the player's colour lies behind (45,-10).
            ("Textures/gui/UI_player", 180, 180),
            ("Textures/gui/UI_", 700, 320),
            // Weapon boxes, drawn at 0.65 (the current one 0.8125) of this with the level
            // number at (45,75) (or (45,100)) inside.
            ("Textures/gui/levelbox", 190, 210),
            ("Textures/gui/Levelbox_", 190, 210),
            // Quest cards, 1.375 player boxes to a card: progress numbers at (574,165) and (575,240).
            ("Textures/quests/quest_pri_", 512, 256),
            ("Textures/quests/quest_sec_", 512, 256),
            // The boss portrait at the bottom: the boss's name at (230,60), the bar from (220,125)
            // 595 long and 70 high. The scoreboard runs from the weapon boxes down to its top.
            ("Textures/boss/Boss_", 900, 220),
            // A scoreboard column per player box, about twice as high as wide.
            ("Textures/scoreboard/scoreboard_win", 180, 180),
            ("Textures/scoreboard/scoreboard_fail", 240, 120),
            ("Textures/scoreboard/scoreboard", 240, 500),
            // Speech bubbles over a player: the shop draws a 64-pixel button at (80,85) inside;
            // the quiz's answer bubbles are sized from answer_true, GameManager's prompts from helpMe.
            ("Textures/quiz/answer_", 224, 240),
            ("Textures/quiz/pratbubbla_", 224, 240),
            ("Textures/pratbubbla", 224, 240),
            // New game (Menu): the weapon picture stands inside the arrows around it, the
            // player's name above "A to join".
            ("Textures/playerSelect/weaponmenu_arrows", 256, 448),
            ("Textures/playerSelect/weaponmenu_", 256, 256),
            ("Textures/playerSelect/Join", 320, 160),
            // The story is 0.8 of the screen wide from its top, as high as story_level1's shape makes it.
            ("Textures/stories/story_level", 1024, 384),
        };

        static (int Width, int Height) TextureSize(string name)
        {
            foreach ((string Prefix, int Width, int Height) size in TextureSizes)
            {
                if (name.StartsWith(size.Prefix, StringComparison.Ordinal))
                    return (size.Width, size.Height);
            }
            return (64, 64);
        }

        // Every Content.Load<T>("name") in the sources, by name ('\' taken as '/'); a Load call
        // whose name isn't a literal stops the build, since its asset couldn't be written.
        static SortedDictionary<string, Asset> Scan(string srcDir, CodeFacts facts)
        {
            SortedDictionary<string, Asset> assets = new SortedDictionary<string, Asset>(StringComparer.Ordinal);
            string[] files = Directory.GetFiles(srcDir, "*.cs", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                string[] lines = File.ReadAllLines(file);
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i];
                    int literal = 0;
                    foreach (Match m in LiteralLoad.Matches(line))
                    {
                        string name = m.Groups[3].Value;
                        if (m.Groups[2].Value == "")
                            name = name.Replace(@"\\", @"\");
                        name = name.Replace('\\', '/');
                        Asset known;
                        if (assets.TryGetValue(name, out known) && known.Type != m.Groups[1].Value)
                            throw new InvalidDataException(file + ":" + (i + 1) + ": " + name + " is loaded as " + known.Type + " and " + m.Groups[1].Value);
                        if (known == null)
                            assets[name] = new Asset { Type = m.Groups[1].Value, Name = name, File = file };
                        literal++;
                    }
                    if (AnyLoad.Matches(line).Count != literal)
                        throw new InvalidDataException(file + ":" + (i + 1) + ": a Load call whose asset name isn't a literal string: " + line.Trim());

                    foreach (Match m in Clip.Matches(line))
                        facts.Clips.Add(m.Groups[1].Value);
                    foreach (Match m in Bone.Matches(line))
                        facts.Bones.Add(m.Groups[1].Value);
                    if (line.Contains("Tag as SkinningData"))
                        facts.SkinnedFiles.Add(file);
                }
            }
            return assets;
        }

        // 0.1 s of silence: 22050 Hz mono 16-bit PCM.
        static void WriteSilence(Xnb xnb)
        {
            const int rate = 22050;
            const int samples = rate / 10;
            BinaryWriter w = xnb.Body;
            xnb.Object("Microsoft.Xna.Framework.Content.SoundEffectReader");
            w.Write(18);
            w.Write((short)1);
            w.Write((short)1);
            w.Write(rate);
            w.Write(rate * 2);
            w.Write((short)2);
            w.Write((short)16);
            w.Write((short)0);
            w.Write(samples * 2);
            w.Write(new byte[samples * 2]);
            w.Write(0);
            w.Write(samples);
            w.Write(100);
        }

        // A Song names its companion file beside the .xnb: a copy of silence.ogg, 0.1 s of
        // silence in Ogg Vorbis (made with oggenc and kept in the repo, 3.5 KB).
        static void WriteSong(Xnb xnb, Asset asset, string outDir)
        {
            string ogg = Path.GetFileName(asset.Name) + ".ogg";
            File.Copy(Path.Combine(AppContext.BaseDirectory, "silence.ogg"),
                Path.Combine(outDir, Path.GetDirectoryName(asset.Name), ogg), true);
            xnb.Object("Microsoft.Xna.Framework.Content.SongReader");
            xnb.Body.Write(ogg);
            xnb.Object("Microsoft.Xna.Framework.Content.Int32Reader");
            xnb.Body.Write(100);
        }
    }

    // One .xnb file: the body is written first while the type readers it uses are collected,
    // then Save puts the header, the reader list and the shared-resource count before it.
    class Xnb
    {
        public readonly BinaryWriter Body = new BinaryWriter(new MemoryStream());
        public int SharedResources;
        readonly List<string> readers = new List<string>();

        public int Reader(string name)
        {
            int index = readers.IndexOf(name);
            if (index < 0)
            {
                readers.Add(name);
                index = readers.Count - 1;
            }
            return index;
        }

        // Starts an object: its reader's number in the list plus one.
        public void Object(string reader)
        {
            Body.Write7BitEncodedInt(Reader(reader) + 1);
        }

        public void Texture(int width, int height, byte[] rgba)
        {
            Object("Microsoft.Xna.Framework.Content.Texture2DReader");
            Body.Write(0);
            Body.Write(width);
            Body.Write(height);
            Body.Write(1);
            Body.Write(rgba.Length);
            Body.Write(rgba);
        }

        public void Save(string path)
        {
            MemoryStream file = new MemoryStream();
            BinaryWriter w = new BinaryWriter(file);
            w.Write(Encoding.ASCII.GetBytes("XNBd"));
            w.Write((byte)5);
            w.Write((byte)0);
            w.Write(0);
            w.Write7BitEncodedInt(readers.Count);
            foreach (string reader in readers)
            {
                w.Write(reader);
                w.Write(0);
            }
            w.Write7BitEncodedInt(SharedResources);
            w.Write(((MemoryStream)Body.BaseStream).ToArray());
            w.Seek(6, SeekOrigin.Begin);
            w.Write((int)file.Length);
            File.WriteAllBytes(path, file.ToArray());
        }
    }
}
