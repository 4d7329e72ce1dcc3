using Microsoft.Xna.Framework;

namespace AvatarCashDash
{
    public class CoinStats
    {
        public Vector3 Position = Vector3.Zero;
        public Vector3 Rotation = Vector3.Zero;
        public float Scale = 1;
    }
}
