/*
 * Plain data pairing a world Position with an integer Tree value.
 */
using Microsoft.Xna.Framework;

namespace AvatarCashDash
{
    public class TreeCluster
    {
        public Vector3 Position;
        public int Tree;

        public TreeCluster()
        {

        }
    }
}
