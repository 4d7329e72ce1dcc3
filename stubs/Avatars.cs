/*
 * Stand-in for the Xbox 360 console's avatar services (Microsoft.Xna.Framework.GamerServices
 * avatars): not a real implementation. A description is a block of random bytes from which the
 * body type and height are read, the renderer keeps its matrices and lights but draws nothing,
 * and an animation only advances its position over a fixed length with identity bone transforms.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarBodyType
    {
        Female,
        Male
    }

    public class AvatarDescription
    {
        /// <summary>
        /// The size of a description made by CreateRandom (the console's description size).
        /// </summary>
        const int DescriptionLength = 1021;

        static readonly Random random = new Random();

        byte[] description;

        public AvatarDescription(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            description = (byte[])data.Clone();
        }

        public byte[] Description
        {
            get { return description; }
        }

        /// <summary>
        /// Read from the first byte, so a copy made from Description has the same body type.
        /// </summary>
        public AvatarBodyType BodyType
        {
            get
            {
                if (description.Length > 0 && (description[0] & 1) == 1)
                {
                    return AvatarBodyType.Male;
                }
                return AvatarBodyType.Female;
            }
        }

        /// <summary>
        /// The height in metres, from 1.5 to 1.9, read from the second byte.
        /// </summary>
        public float Height
        {
            get
            {
                byte value = description.Length > 1 ? description[1] : (byte)128;
                return 1.5f + 0.4f * value / 255f;
            }
        }

        public static AvatarDescription CreateRandom()
        {
            byte[] data = new byte[DescriptionLength];
            lock (random)
            {
                random.NextBytes(data);
            }
            return new AvatarDescription(data);
        }
    }

    /// <summary>
    /// The face of an avatar. The stand-in has no faces, so it holds nothing.
    /// </summary>
    public struct AvatarExpression
    {
    }

    public class AvatarRenderer
    {
        public AvatarRenderer(AvatarDescription avatarDescription)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }

        public Matrix View { get; set; }

        public Matrix Projection { get; set; }

        public Vector3 LightDirection { get; set; }

        public Vector3 LightColor { get; set; }

        public Vector3 AmbientLightColor { get; set; }

        /// <summary>
        /// There is nothing to load, so the renderer is ready at once.
        /// </summary>
        public bool IsLoaded
        {
            get { return true; }
        }

        /// <summary>
        /// Draws nothing.
        /// </summary>
        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }
    }

    /// <summary>
    /// The console's built-in animations. Stand0 to Stand7 come first: the code casts 0 to 3.
    /// </summary>
    public enum AvatarAnimationPreset
    {
        Stand0,
        Stand1,
        Stand2,
        Stand3,
        Stand4,
        Stand5,
        Stand6,
        Stand7,
        Celebrate,
        Clap,
        Wave,
        FemaleAngry,
        FemaleCry,
        FemaleIdleCheckNails,
        FemaleIdleLookAround,
        FemaleIdleShiftWeight,
        FemaleLaugh,
        FemaleYawn,
        MaleAngry,
        MaleConfused,
        MaleCry,
        MaleIdleCheckHand,
        MaleIdleLookAround,
        MaleIdleShiftWeight,
        MaleLaugh,
        MaleSurprised,
        MaleYawn
    }

    public class AvatarAnimation
    {
        /// <summary>
        /// The number of bones of an avatar.
        /// </summary>
        const int BoneCount = 71;

        readonly ReadOnlyCollection<Matrix> boneTransforms;

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            Matrix[] bones = new Matrix[BoneCount];
            for (int i = 0; i < BoneCount; i++)
            {
                bones[i] = Matrix.Identity;
            }
            boneTransforms = new ReadOnlyCollection<Matrix>(bones);
            Length = PresetLength(animationPreset);
        }

        public TimeSpan Length { get; private set; }

        public TimeSpan CurrentPosition { get; set; }

        /// <summary>
        /// Identity for every bone at every position.
        /// </summary>
        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        /// <summary>
        /// Advances CurrentPosition, wrapping past Length when looping and otherwise stopping
        /// exactly at Length.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            CurrentPosition = Stubs.AnimationClock.Advance(CurrentPosition, elapsedAnimationTime, Length, loop);
        }

        static TimeSpan PresetLength(AvatarAnimationPreset preset)
        {
            if (preset <= AvatarAnimationPreset.Stand7)
            {
                return TimeSpan.FromSeconds(5);
            }
            switch (preset)
            {
                case AvatarAnimationPreset.Celebrate:
                case AvatarAnimationPreset.Clap:
                case AvatarAnimationPreset.Wave:
                    return TimeSpan.FromSeconds(3);
                default:
                    return TimeSpan.FromSeconds(4);
            }
        }
    }
}
