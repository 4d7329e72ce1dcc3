/*
 * Batches coloured 2D vertices given in screen pixels and draws them as lines or triangles.
 * Begin picks the primitive type, AddVertex queues a vertex and End draws the queue.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarCashDash
{
    public class PrimitiveBatch
    {
        GraphicsDevice device;
        BasicEffect basicEffect;
        PrimitiveType primitiveType;
        List<VertexPositionColor> vertices = new List<VertexPositionColor>();

        public PrimitiveBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
            basicEffect = new BasicEffect(graphicsDevice);
            basicEffect.VertexColorEnabled = true;
        }

        public void Begin(PrimitiveType primitiveType)
        {
            this.primitiveType = primitiveType;
            vertices.Clear();
            // Screen pixels, with the origin at the top left.
            basicEffect.Projection = Matrix.CreateOrthographicOffCenter(0, device.Viewport.Width,
                device.Viewport.Height, 0, 0, 1);
        }

        public void AddVertex(Vector2 vertex, Color color)
        {
            vertices.Add(new VertexPositionColor(new Vector3(vertex, 0), color));
        }

        public void End()
        {
            int primitiveCount = primitiveType == PrimitiveType.LineList ? vertices.Count / 2
                : primitiveType == PrimitiveType.LineStrip ? vertices.Count - 1
                : primitiveType == PrimitiveType.TriangleList ? vertices.Count / 3
                : vertices.Count - 2;
            if (primitiveCount > 0)
            {
                basicEffect.CurrentTechnique.Passes[0].Apply();
                device.DrawUserPrimitives(primitiveType, vertices.ToArray(), 0, primitiveCount);
            }
            vertices.Clear();
        }
    }
}
