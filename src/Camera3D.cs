/*
 * A named look-at camera: where it stands, what it looks at and which way is up. Kept as a class
 * with public fields so screens can share one camera and nudge Position.Z in place.
 */
using Microsoft.Xna.Framework;

namespace AvatarCashDash
{
    public class Camera3D
    {
        public string Name;
        public Vector3 Position;
        public Vector3 Target;
        public Vector3 Up = Vector3.Up;
    }
}
