/*
 * Plain data for one particle: its model, transform, direction scaled by Speed, and a Life in
 * seconds that Particles3D counts down.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace AvatarCashDash
{
    public class Object3D
    {
        //3D model
        public Model Model;
        public float Rotation;
        public float Scale = 1f;
        public float Speed = 1f;
        
        public Vector3 Position = Vector3.Zero;
        public Vector3 Velocity;

        public float Life = 1f;
        public byte Alpha = 255;
    }
}
