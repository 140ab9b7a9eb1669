// Stand-in for the SkinnedModel library of XNA's Skinned Model sample, which no registry
// serves: written from this game's calls. A clip holds keyframes per bone over its duration;
// AnimationPlayer plays one clip, looping, and composes bone, world and skin transforms
// through the skeleton hierarchy and the inverse bind pose. SkinningDataReader reads the
// SkinningData that the placeholder models carry as their Tag.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace SkinnedModel
{
    /// <summary>
    /// AnimationPlayer holds one clip, its time and a keyframe cursor; Update applies keyframes to
    /// bone transforms, then builds world transforms and then skin transforms, so each step reads
    /// the previous one's arrays.
    /// </summary>
    public class Keyframe
    {
        public int Bone;
        public TimeSpan Time;
        public Matrix Transform;

        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }
    }

    public class AnimationClip
    {
        public TimeSpan Duration { get; private set; }
        public List<Keyframe> Keyframes { get; private set; }

        // Keyframes are sorted by time.
        public AnimationClip(TimeSpan duration, List<Keyframe> keyframes)
        {
            Duration = duration;
            Keyframes = keyframes;
        }
    }

    public class SkinningData
    {
        public Dictionary<string, AnimationClip> AnimationClips { get; private set; }
        public List<Matrix> BindPose { get; private set; }
        public List<Matrix> InverseBindPose { get; private set; }
        public List<int> SkeletonHierarchy { get; private set; }
        public Dictionary<string, int> BoneIndices { get; private set; }

        public SkinningData(Dictionary<string, AnimationClip> animationClips, List<Matrix> bindPose,
            List<Matrix> inverseBindPose, List<int> skeletonHierarchy, Dictionary<string, int> boneIndices)
        {
            AnimationClips = animationClips;
            BindPose = bindPose;
            InverseBindPose = inverseBindPose;
            SkeletonHierarchy = skeletonHierarchy;
            BoneIndices = boneIndices;
        }
    }

    public class AnimationPlayer
    {
        readonly SkinningData skinningData;
        readonly Matrix[] boneTransforms;
        readonly Matrix[] worldTransforms;
        readonly Matrix[] skinTransforms;

        AnimationClip currentClip;
        TimeSpan currentTime;
        int currentKeyframe;

        public AnimationPlayer(SkinningData skinningData)
        {
            if (skinningData == null)
                throw new ArgumentNullException("skinningData");

            this.skinningData = skinningData;
            int bones = skinningData.BindPose.Count;
            boneTransforms = new Matrix[bones];
            worldTransforms = new Matrix[bones];
            skinTransforms = new Matrix[bones];
            skinningData.BindPose.CopyTo(boneTransforms, 0);
        }

        public AnimationClip CurrentClip
        {
            get { return currentClip; }
        }

        public TimeSpan CurrentTime
        {
            get { return currentTime; }
        }

        public void StartClip(AnimationClip clip)
        {
            if (clip == null)
                throw new ArgumentNullException("clip");

            currentClip = clip;
            currentTime = TimeSpan.Zero;
            currentKeyframe = 0;
            skinningData.BindPose.CopyTo(boneTransforms, 0);
        }

        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            UpdateBoneTransforms(time, relativeToCurrentTime);
            UpdateWorldTransforms(rootTransform, boneTransforms);
            UpdateSkinTransforms();
        }

        // Advances the clip (looping past its end) and applies every keyframe reached.
        public void UpdateBoneTransforms(TimeSpan time, bool relativeToCurrentTime)
        {
            if (currentClip == null)
                throw new InvalidOperationException("AnimationPlayer.Update was called before StartClip");

            if (relativeToCurrentTime)
                time += currentTime;

            // This stub wraps absolute and relative times alike, and a clip with zero Duration
            // pins time at zero. The XNA sample wraps only relative times and throws
            // ArgumentOutOfRangeException for a time below zero or at or past Duration. A negative
            // time is not rejected here: -0.5 s on a 1 s clip stays -0.5 s, falls below
            // currentTime, resets to the bind pose and applies only keyframes at or before it.
            if (currentClip.Duration > TimeSpan.Zero)
            {
                while (time >= currentClip.Duration)
                    time -= currentClip.Duration;
            }
            else
            {
                time = TimeSpan.Zero;
            }

            if (time < currentTime)
            {
                currentKeyframe = 0;
                skinningData.BindPose.CopyTo(boneTransforms, 0);
            }
            currentTime = time;

            List<Keyframe> keyframes = currentClip.Keyframes;
            while (currentKeyframe < keyframes.Count && keyframes[currentKeyframe].Time <= currentTime)
            {
                Keyframe keyframe = keyframes[currentKeyframe];
                boneTransforms[keyframe.Bone] = keyframe.Transform;
                currentKeyframe++;
            }
        }

        // World transform of each bone: its own transform times its parent's (parents come first).
        public void UpdateWorldTransforms(Matrix rootTransform, Matrix[] boneTransforms)
        {
            worldTransforms[0] = boneTransforms[0] * rootTransform;
            for (int bone = 1; bone < worldTransforms.Length; bone++)
            {
                int parent = skinningData.SkeletonHierarchy[bone];
                worldTransforms[bone] = boneTransforms[bone] * worldTransforms[parent];
            }
        }

        public void UpdateSkinTransforms()
        {
            for (int bone = 0; bone < skinTransforms.Length; bone++)
                skinTransforms[bone] = skinningData.InverseBindPose[bone] * worldTransforms[bone];
        }

        public Matrix[] GetBoneTransforms()
        {
            return boneTransforms;
        }

        public Matrix[] GetWorldTransforms()
        {
            return worldTransforms;
        }

        public Matrix[] GetSkinTransforms()
        {
            return skinTransforms;
        }
    }

    // Reads a SkinningData Tag: int32 clip count; per clip its name, int64 duration ticks,
    // int32 keyframe count, per keyframe int32 bone, int64 time ticks and a Matrix; then int32
    // bone count, per bone its bind pose, inverse bind pose, int32 parent (-1 for the root) and name.
    public class SkinningDataReader : ContentTypeReader<SkinningData>
    {
        protected override SkinningData Read(ContentReader input, SkinningData existingInstance)
        {
            Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
            int clipCount = input.ReadInt32();
            for (int i = 0; i < clipCount; i++)
            {
                string name = input.ReadString();
                TimeSpan duration = new TimeSpan(input.ReadInt64());
                int keyframeCount = input.ReadInt32();
                List<Keyframe> keyframes = new List<Keyframe>(keyframeCount);
                for (int k = 0; k < keyframeCount; k++)
                {
                    int bone = input.ReadInt32();
                    TimeSpan time = new TimeSpan(input.ReadInt64());
                    keyframes.Add(new Keyframe(bone, time, input.ReadMatrix()));
                }
                clips[name] = new AnimationClip(duration, keyframes);
            }

            int boneCount = input.ReadInt32();
            List<Matrix> bindPose = new List<Matrix>(boneCount);
            List<Matrix> inverseBindPose = new List<Matrix>(boneCount);
            List<int> hierarchy = new List<int>(boneCount);
            Dictionary<string, int> boneIndices = new Dictionary<string, int>();
            for (int bone = 0; bone < boneCount; bone++)
            {
                bindPose.Add(input.ReadMatrix());
                inverseBindPose.Add(input.ReadMatrix());
                hierarchy.Add(input.ReadInt32());
                boneIndices[input.ReadString()] = bone;
            }

            return new SkinningData(clips, bindPose, inverseBindPose, hierarchy, boneIndices);
        }
    }
}
