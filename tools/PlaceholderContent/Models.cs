using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PlaceholderContent
{
    // A model is one cube. Its effect is a BasicEffect where the code casts the model's effects
    // to BasicEffect, else the game's model-lighting effect (Effect() below). Models the code
    // animates carry a SkinningData Tag with every clip and bone name the code looks up.
    static class Models
    {
        // The grenade that WeaponManager hands WeaponGrenade, and the extras that EnemyBacteria
        // draws on bone bn_lvl1.
        static readonly Regex BasicEffectModels = new Regex(@"^Models/(grenade|tagg_lvl\d+|fins_lvl\d+|radi_lvl\d+)$");

        const int MaxBones = 32;
        const float ClipSeconds = 1f;

        // Half the cube's edge in model units, so each model shows at a visible size where the code
        // draws it: the player at scale 0.05, the gear WeaponManager puts on the player's bones at
        // that scale too, the grenade at 0.1, everything else near 1.
        static float HalfSize(Asset asset)
        {
            if (asset.Name.StartsWith("Models/ed_"))
                return 100f;
            if (asset.Name == "Models/grenade")
                return 20f;
            if (Path.GetFileName(asset.File) == "WeaponManager.cs")
                return 40f;
            return 5f;
        }

        public static void Write(Xnb xnb, Asset asset, CodeFacts facts)
        {
            bool basic = BasicEffectModels.IsMatch(asset.Name);
            bool skinned = !basic && facts.SkinnedFiles.Contains(asset.File);
            float half = HalfSize(asset);
            BinaryWriter w = xnb.Body;
            const string strings = "Microsoft.Xna.Framework.Content.StringReader";

            // One bone, one mesh with one part, whose vertex buffer, index buffer and effect are
            // the three shared resources.
            xnb.Object("Microsoft.Xna.Framework.Content.ModelReader");
            w.Write(1u);
            xnb.Object(strings);
            w.Write("Root");
            WriteMatrix(w, Translation(0, 0, 0));
            w.Write((byte)0);
            w.Write(0u);

            w.Write(1);
            xnb.Object(strings);
            w.Write("Cube");
            w.Write((byte)1);
            w.Write(0f);
            w.Write(0f);
            w.Write(0f);
            w.Write(half * MathF.Sqrt(3f));
            w.Write((byte)0);
            w.Write(1);
            w.Write(0);
            w.Write(24);
            w.Write(0);
            w.Write(12);
            w.Write((byte)0);
            w.Write((byte)1);
            w.Write((byte)2);
            w.Write((byte)3);
            w.Write((byte)1);

            if (skinned)
                WriteSkinningData(xnb, facts, half);
            else
                w.Write((byte)0);

            xnb.SharedResources = 3;
            WriteCube(xnb, half);
            if (basic)
            {
                xnb.Object("Microsoft.Xna.Framework.Content.BasicEffectReader");
                w.Write("");
                WriteVector(w, 0.8f, 0.8f, 0.8f);
                WriteVector(w, 0f, 0f, 0f);
                WriteVector(w, 0.3f, 0.3f, 0.3f);
                w.Write(16f);
                w.Write(1f);
                w.Write(false);
            }
            else
            {
                byte[] effect = Effect();
                xnb.Object("Microsoft.Xna.Framework.Content.EffectReader");
                w.Write(effect.Length);
                w.Write(effect);
            }
        }

        // 24 vertices (position, normal, blend indices and weights: all on bone 0) and 12 triangles,
        // clockwise seen from outside.
        static void WriteCube(Xnb xnb, float half)
        {
            BinaryWriter w = xnb.Body;
            xnb.Object("Microsoft.Xna.Framework.Content.VertexBufferReader");
            xnb.Reader("Microsoft.Xna.Framework.Content.VertexDeclarationReader");
            int[][] elements =
            {
                new[] { 0, 2, 0 },  // Vector3 Position
                new[] { 12, 2, 3 }, // Vector3 Normal
                new[] { 24, 5, 6 }, // Byte4 BlendIndices
                new[] { 28, 3, 7 }, // Vector4 BlendWeight
            };
            w.Write(44);
            w.Write(elements.Length);
            foreach (int[] e in elements)
            {
                w.Write(e[0]);
                w.Write(e[1]);
                w.Write(e[2]);
                w.Write(0);
            }
            w.Write(24u);

            // Each face: its normal n and two edges u, v with u x v = n.
            float[][] faces =
            {
                new float[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 },
                new float[] { -1, 0, 0, 0, 0, 1, 0, 1, 0 },
                new float[] { 0, 1, 0, 0, 0, 1, 1, 0, 0 },
                new float[] { 0, -1, 0, 1, 0, 0, 0, 0, 1 },
                new float[] { 0, 0, 1, 1, 0, 0, 0, 1, 0 },
                new float[] { 0, 0, -1, 0, 1, 0, 1, 0, 0 },
            };
            float[][] corners = { new float[] { -1, 1 }, new float[] { 1, 1 }, new float[] { 1, -1 }, new float[] { -1, -1 } };
            foreach (float[] f in faces)
            {
                foreach (float[] c in corners)
                {
                    for (int k = 0; k < 3; k++)
                        w.Write(half * (f[k] + c[0] * f[3 + k] + c[1] * f[6 + k]));
                    WriteVector(w, f[0], f[1], f[2]);
                    w.Write(0);
                    WriteVector(w, 1f, 0f, 0f);
                    w.Write(0f);
                }
            }

            xnb.Object("Microsoft.Xna.Framework.Content.IndexBufferReader");
            w.Write(true);
            w.Write(72);
            for (int face = 0; face < 6; face++)
            {
                foreach (int corner in new[] { 0, 1, 2, 0, 2, 3 })
                    w.Write((short)(face * 4 + corner));
            }
        }

        // The skeleton is a root with every bone the code names as its children, placed on the
        // cube by name (right, left, head; hands half way up, clear of the floor under the origin); each clip lasts ClipSeconds and bobs the root up and
        // down in three keyframes.
        static void WriteSkinningData(Xnb xnb, CodeFacts facts, float half)
        {
            BinaryWriter w = xnb.Body;
            List<string> bones = new List<string> { "root" };
            bones.AddRange(facts.Bones.Where(b => b != "root"));
            if (bones.Count > MaxBones)
                throw new InvalidDataException("the code names " + bones.Count + " bones; the effect holds " + MaxBones);

            xnb.Object("SkinnedModel.SkinningDataReader, Infected");
            w.Write(facts.Clips.Count);
            foreach (string clip in facts.Clips)
            {
                w.Write(clip);
                w.Write(TimeSpan.FromSeconds(ClipSeconds).Ticks);
                w.Write(3);
                for (int k = 0; k < 3; k++)
                {
                    w.Write(0);
                    w.Write(TimeSpan.FromSeconds(ClipSeconds * k / 3).Ticks);
                    WriteMatrix(w, Translation(0, half * 0.1f * (k == 1 ? 1 : 0), 0));
                }
            }

            w.Write(bones.Count);
            for (int i = 0; i < bones.Count; i++)
            {
                string name = bones[i].ToLowerInvariant();
                float x = name.Contains("_r_") ? half : name.Contains("_l_") ? -half : 0;
                float y = name.Contains("head") || name.Contains("hair") ? half : name.Contains("glove") ? half / 2 : 0;
                WriteMatrix(w, Translation(x, y, 0));
                WriteMatrix(w, Translation(-x, -y, 0));
                w.Write(i == 0 ? -1 : 0);
                w.Write(bones[i]);
            }
        }

        static float[] Translation(float x, float y, float z)
        {
            return new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, x, y, z, 1 };
        }

        static void WriteMatrix(BinaryWriter w, float[] m)
        {
            foreach (float f in m)
                w.Write(f);
        }

        static void WriteVector(BinaryWriter w, float x, float y, float z)
        {
            w.Write(x);
            w.Write(y);
            w.Write(z);
        }

        // The model-lighting effect's parameters, each with the class, type and shape the code
        // sets it with, and its first vec4 register in the one constant buffer.
        class Parameter
        {
            public string Name;
            public byte Class;   // 0 scalar, 1 vector, 2 matrix
            public byte Type;    // 1 bool, 3 single
            public int Elements; // an array's length, else 0
            public float[] Value;
            public int Register;

            public int Columns
            {
                get { return Class == 0 ? 1 : 4; }
            }

            public int Rows
            {
                get { return Class == 2 ? 4 : 1; }
            }
        }

        static byte[] effect;

        // MGFX for OpenGL: GLSL shaders that skin by Bones (identity until set, so models the code
        // doesn't animate are untouched), then World, View, Projection. The light is worked out per
        // vertex: ambient, the two diffuse lights, three fading point lights and a specular
        // highlight (Shiny adds one). InvertWorld flips the normals. Both techniques draw the same
        // way, since the code also draws animated models with VertexLighting.
        static byte[] Effect()
        {
            if (effect != null)
                return effect;

            float[] identity = Translation(0, 0, 0);
            float[] one = { 1, 1, 1, 1 };
            List<Parameter> parameters = new List<Parameter>
            {
                new Parameter { Name = "World", Class = 2, Type = 3, Value = identity },
                new Parameter { Name = "View", Class = 2, Type = 3, Value = identity },
                new Parameter { Name = "Projection", Class = 2, Type = 3, Value = identity },
                new Parameter { Name = "Bones", Class = 2, Type = 3, Elements = MaxBones, Value = identity },
                new Parameter { Name = "CameraPosition", Class = 1, Type = 3, Value = new float[] { 0, 0, 100, 0 } },
                new Parameter { Name = "AmbientColor", Class = 1, Type = 3, Value = one },
                new Parameter { Name = "AmbientIntensity", Class = 0, Type = 3, Value = new float[] { 0.4f } },
                new Parameter { Name = "DiffuseColor", Class = 1, Type = 3, Value = one },
                new Parameter { Name = "DiffuseIntensity", Class = 0, Type = 3, Value = new float[] { 0.7f } },
                new Parameter { Name = "DiffuseLight1Direction", Class = 1, Type = 3, Value = new float[] { -1, -1, 0, 0 } },
                new Parameter { Name = "DiffuseLight2Direction", Class = 1, Type = 3, Value = new float[] { 1, 1, -0.5f, 0 } },
                new Parameter { Name = "SpecularColor", Class = 1, Type = 3, Value = one },
                new Parameter { Name = "SpecularIntensity", Class = 0, Type = 3, Value = new float[] { 0 } },
            };
            for (int i = 1; i <= 3; i++)
            {
                parameters.Add(new Parameter { Name = "PointLight" + i + "Pos", Class = 1, Type = 3, Value = new float[4] });
                parameters.Add(new Parameter { Name = "PointLight" + i + "Color", Class = 1, Type = 3, Value = new float[4] });
                parameters.Add(new Parameter { Name = "PointLight" + i + "Range", Class = 0, Type = 3, Value = new float[] { 1 } });
            }
            parameters.Add(new Parameter { Name = "InvertWorld", Class = 0, Type = 1, Value = new float[] { 0 } });
            parameters.Add(new Parameter { Name = "Shiny", Class = 0, Type = 1, Value = new float[] { 0 } });

            int registers = 0;
            StringBuilder defines = new StringBuilder();
            foreach (Parameter p in parameters)
            {
                p.Register = registers;
                registers += p.Rows * Math.Max(p.Elements, 1);
                defines.Append("#define " + p.Name + " " + (p.Class == 2 ? p.Register.ToString() : "U[" + p.Register + "]") + "\n");
            }

            string vertexShader = "uniform vec4 U[" + registers + "];\n#define MAX_BONE " + (MaxBones - 1) + ".0\n" + defines + VertexShader;
            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            w.Write(Encoding.ASCII.GetBytes("MGFX"));
            w.Write((byte)10);
            w.Write((byte)0);
            w.Write(0);

            // The constant buffer is the vertex shader's uniform array U.
            w.Write(1);
            w.Write("U");
            w.Write((short)(registers * 16));
            w.Write(parameters.Count);
            for (int i = 0; i < parameters.Count; i++)
            {
                w.Write(i);
                w.Write((ushort)(parameters[i].Register * 16));
            }

            w.Write(2);
            string[] attributes = { "position", "normal", "blendIndices", "blendWeights" };
            byte[] usages = { 0, 3, 6, 7 };
            WriteShader(w, true, vertexShader, new byte[] { 0 }, attributes, usages);
            WriteShader(w, false, PixelShader, new byte[0], new string[0], new byte[0]);

            w.Write(parameters.Count);
            foreach (Parameter p in parameters)
            {
                WriteParameter(w, p, p.Name, p.Elements);
            }

            string[] techniques = { "VertexLighting", "SkinnedModelTechnique" };
            w.Write(techniques.Length);
            foreach (string technique in techniques)
            {
                w.Write(technique);
                w.Write(0);
                w.Write(1);
                w.Write("P0");
                w.Write(0);
                w.Write(0);
                w.Write(1);
                w.Write(false);
                w.Write(false);
                w.Write(false);
            }
            w.Write(Encoding.ASCII.GetBytes("MGFX"));

            // The key that MonoGame caches the effect by: a hash of its contents.
            byte[] bytes = stream.ToArray();
            int key = 17;
            for (int i = 10; i < bytes.Length; i++)
                key = unchecked(key * 31 + bytes[i]);
            BitConverter.GetBytes(key).CopyTo(bytes, 6);
            effect = bytes;
            return effect;
        }

        static void WriteShader(BinaryWriter w, bool vertex, string glsl, byte[] buffers, string[] attributes, byte[] usages)
        {
            byte[] code = Encoding.ASCII.GetBytes(glsl);
            w.Write(vertex);
            w.Write(code.Length);
            w.Write(code);
            w.Write((byte)0);
            w.Write((byte)buffers.Length);
            w.Write(buffers);
            w.Write((byte)attributes.Length);
            for (int i = 0; i < attributes.Length; i++)
            {
                w.Write(attributes[i]);
                w.Write(usages[i]);
                w.Write((byte)0);
                w.Write((short)i);
            }
        }

        static void WriteParameter(BinaryWriter w, Parameter p, string name, int elements)
        {
            w.Write(p.Class);
            w.Write(p.Type);
            w.Write(name);
            w.Write("");
            w.Write(0);
            w.Write((byte)p.Rows);
            w.Write((byte)p.Columns);
            w.Write(elements);
            for (int i = 0; i < elements; i++)
                WriteParameter(w, p, "", 0);
            w.Write(0);
            if (elements == 0)
            {
                foreach (float f in p.Value)
                    w.Write(f);
            }
        }

        const string VertexShader = @"
uniform vec4 posFixup;
attribute vec4 position;
attribute vec4 normal;
attribute vec4 blendIndices;
attribute vec4 blendWeights;
varying vec4 color;

mat4 M(int i)
{
    return mat4(U[i], U[i + 1], U[i + 2], U[i + 3]);
}

mat4 Bone(float index)
{
    return M(Bones + 4 * int(clamp(index, 0.0, MAX_BONE) + 0.5));
}

vec3 PointLight(vec3 p, vec3 n, vec4 lightPosition, vec4 lightColor, vec4 range)
{
    vec3 toLight = lightPosition.xyz - p;
    float fade = clamp(1.0 - length(toLight) / max(range.x, 0.001), 0.0, 1.0);
    return lightColor.rgb * fade * max(dot(n, normalize(toLight + vec3(0.0, 0.0, 0.0001))), 0.0);
}

void main()
{
    mat4 skin = Bone(blendIndices.x) * blendWeights.x + Bone(blendIndices.y) * blendWeights.y
        + Bone(blendIndices.z) * blendWeights.z + Bone(blendIndices.w) * blendWeights.w;
    mat4 world = skin * M(World);
    vec4 worldPosition = vec4(position.xyz, 1.0) * world;
    vec3 n = normalize((vec4(normal.xyz, 0.0) * world).xyz);
    if (InvertWorld.x > 0.5)
        n = -n;

    vec3 light1 = -normalize(DiffuseLight1Direction.xyz);
    vec3 light2 = -normalize(DiffuseLight2Direction.xyz);
    vec3 light = AmbientColor.rgb * AmbientIntensity.x
        + DiffuseColor.rgb * DiffuseIntensity.x * (max(dot(n, light1), 0.0) + max(dot(n, light2), 0.0))
        + PointLight(worldPosition.xyz, n, PointLight1Pos, PointLight1Color, PointLight1Range)
        + PointLight(worldPosition.xyz, n, PointLight2Pos, PointLight2Color, PointLight2Range)
        + PointLight(worldPosition.xyz, n, PointLight3Pos, PointLight3Color, PointLight3Range);
    vec3 halfway = normalize(normalize(CameraPosition.xyz - worldPosition.xyz) + light1);
    float shine = SpecularIntensity.x + (Shiny.x > 0.5 ? 1.0 : 0.0);
    light += SpecularColor.rgb * shine * pow(max(dot(n, halfway), 0.0), 16.0);
    color = vec4(0.8 * light, 1.0);

    gl_Position = worldPosition * M(View) * M(Projection);
    gl_Position.y = gl_Position.y * posFixup.y;
    gl_Position.xy += posFixup.zw * gl_Position.ww;
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}
";

        const string PixelShader = @"
#ifdef GL_ES
precision mediump float;
#endif
varying vec4 color;

void main()
{
    gl_FragColor = color;
}
";
    }
}
