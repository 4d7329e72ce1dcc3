/*
 * Plays one avatar animation and, when Play switches to another, blends the bone transforms from
 * the old clip to the new one over a short time so that the avatar does not snap between poses.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarCashDash
{
    class AvatarBlendedAnimation
    {
        /// <summary>
        /// How long the blend from the previous animation to the new one takes.
        /// </summary>
        static readonly TimeSpan BLENDTIME = TimeSpan.FromSeconds(0.25);

        AvatarAnimation currentAnimation;
        AvatarAnimation previousAnimation;
        TimeSpan blendPosition;
        Matrix[] boneTransforms;
        AvatarExpression expression = new AvatarExpression();

        public AvatarBlendedAnimation(AvatarAnimation animation)
        {
            currentAnimation = animation;
            boneTransforms = new Matrix[animation.BoneTransforms.Count];
            animation.BoneTransforms.CopyTo(boneTransforms, 0);
        }

        public IList<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        public AvatarExpression Expression
        {
            get { return expression; }
        }

        /// <summary>
        /// Starts a new animation, blending to it from the one playing now.
        /// </summary>
        public void Play(AvatarAnimation animation)
        {
            previousAnimation = currentAnimation;
            currentAnimation = animation;
            currentAnimation.CurrentPosition = TimeSpan.Zero;
            blendPosition = TimeSpan.Zero;
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            currentAnimation.Update(elapsedAnimationTime, loop);

            if (previousAnimation == null)
            {
                currentAnimation.BoneTransforms.CopyTo(boneTransforms, 0);
                return;
            }

            previousAnimation.Update(elapsedAnimationTime, loop);
            blendPosition += elapsedAnimationTime;
            float amount = MathHelper.Clamp((float)(blendPosition.TotalSeconds / BLENDTIME.TotalSeconds), 0, 1);

            for (int i = 0; i < boneTransforms.Length; i++)
            {
                Vector3 fromScale, toScale, fromTranslation, toTranslation;
                Quaternion fromRotation, toRotation;
                previousAnimation.BoneTransforms[i].Decompose(out fromScale, out fromRotation, out fromTranslation);
                currentAnimation.BoneTransforms[i].Decompose(out toScale, out toRotation, out toTranslation);

                boneTransforms[i] = Matrix.CreateScale(Vector3.Lerp(fromScale, toScale, amount)) *
                                    Matrix.CreateFromQuaternion(Quaternion.Slerp(fromRotation, toRotation, amount)) *
                                    Matrix.CreateTranslation(Vector3.Lerp(fromTranslation, toTranslation, amount));
            }

            // Once the blend is complete only the new animation plays.
            if (amount >= 1)
                previousAnimation = null;
        }
    }
}
