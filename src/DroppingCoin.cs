using Microsoft.Xna.Framework;

namespace AvatarCashDash
{
    public class DroppingCoin
    {
        public Vector3 Position;
        public Vector3 Rotation;
        public float RotateSpeed;
    }
}
