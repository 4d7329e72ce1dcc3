/*
 * Draws a red rule-of-thirds guide: two horizontal and two vertical lines that cut the given area
 * into a three by three grid, sent through a primitive batch as a line list.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace AvatarCashDash
{
    public class RuleOfThirds
    {
        private PrimitiveBatch primitiveBatch;

        public RuleOfThirds(GraphicsDevice graphics)
        {
            primitiveBatch = new PrimitiveBatch(graphics);
        }

        public void Draw(float totalWidth, float totalHeight)
        {
            float height = totalHeight / 3;
            float width = totalWidth / 3;
            primitiveBatch.Begin(PrimitiveType.LineList);
            // Each pass adds one horizontal and one vertical line at i thirds; for 1280 by 720
            // they fall at y 240 and 480 and at x about 426.7 and 853.3.
            for (int i = 1; i < 3; i++)
            {
                primitiveBatch.AddVertex(new Vector2(0, height * i), Color.Red);
                primitiveBatch.AddVertex(new Vector2(totalWidth, height * i), Color.Red);
                primitiveBatch.AddVertex(new Vector2(width * i, 0), Color.Red);
                primitiveBatch.AddVertex(new Vector2(width * i, totalHeight), Color.Red);
            }
            primitiveBatch.End();
        }
    }
}
