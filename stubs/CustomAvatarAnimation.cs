/*
 * Stand-in for the CustomAvatarAnimation library (the avatar animation sample library used with
 * the Xbox 360 avatar renderer). A small working replacement: the data class the content pipeline
 * loads, its keyframes, and a player that plays the keyframes into BoneTransforms.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// One bone's transform from a given time on.
    /// </summary>
    public class Keyframe
    {
        public int Bone { get; set; }
        public TimeSpan Time { get; set; }
        public Matrix Transform { get; set; }
    }

    /// <summary>
    /// An animation as stored in the content: a name, a length and its keyframes.
    /// </summary>
    public class CustomAvatarAnimationData
    {
        public string Name { get; set; }
        public TimeSpan Length { get; set; }
        public List<Keyframe> Keyframes { get; set; }
    }

    /// <summary>
    /// Plays the keyframes of an animation. Update advances CurrentPosition, wrapping when looping
    /// and stopping exactly at Length otherwise, then sets every bone to its latest keyframe at or
    /// before CurrentPosition (identity for a bone with none).
    /// </summary>
    public class CustomAvatarAnimationPlayer
    {
        /// <summary>
        /// The number of bones of an avatar.
        /// </summary>
        const int BoneCount = 71;

        readonly Keyframe[] keyframes;
        readonly Matrix[] boneTransforms = new Matrix[BoneCount];
        readonly ReadOnlyCollection<Matrix> readOnlyBoneTransforms;

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<Keyframe> keyframes)
        {
            Length = length;
            // OrderBy is stable, so keyframes of equal time keep their order.
            this.keyframes = keyframes == null ? new Keyframe[0] : keyframes.OrderBy(k => k.Time).ToArray();
            for (int i = 0; i < BoneCount; i++)
            {
                boneTransforms[i] = Matrix.Identity;
            }
            readOnlyBoneTransforms = new ReadOnlyCollection<Matrix>(boneTransforms);
        }

        public TimeSpan Length { get; private set; }

        public TimeSpan CurrentPosition { get; set; }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return readOnlyBoneTransforms; }
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            CurrentPosition = Stubs.AnimationClock.Advance(CurrentPosition, elapsedAnimationTime, Length, loop);

            for (int i = 0; i < BoneCount; i++)
            {
                boneTransforms[i] = Matrix.Identity;
            }
            foreach (Keyframe keyframe in keyframes)
            {
                if (keyframe.Time > CurrentPosition)
                {
                    break;
                }
                if (keyframe.Bone >= 0 && keyframe.Bone < BoneCount)
                {
                    boneTransforms[keyframe.Bone] = keyframe.Transform;
                }
            }
        }
    }
}
