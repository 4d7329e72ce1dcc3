/*
 * Debug helper for drawing bounding spheres as three wire circles, one around each axis.
 * InitializeGraphics builds the circle vertices once per device.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarCashDash
{
    public static class BoundingSphereRenderer
    {
        static VertexBuffer vertexBuffer;

        /// <summary>
        /// Builds the circle vertices; sphereResolution is the number of points on each circle.
        /// </summary>
        public static void InitializeGraphics(GraphicsDevice graphicsDevice, int sphereResolution)
        {
            VertexPositionColor[] vertices = new VertexPositionColor[(sphereResolution + 1) * 3];
            float step = MathHelper.TwoPi / sphereResolution;
            int index = 0;

            // Around the X axis, then Y, then Z: each circle closes on its first point.
            for (int axis = 0; axis < 3; axis++)
            {
                for (int i = 0; i <= sphereResolution; i++)
                {
                    float a = (float)Math.Cos(i * step);
                    float b = (float)Math.Sin(i * step);
                    Vector3 point = axis == 0 ? new Vector3(0, a, b)
                                  : axis == 1 ? new Vector3(a, 0, b)
                                  : new Vector3(a, b, 0);
                    vertices[index++] = new VertexPositionColor(point, Color.White);
                }
            }

            vertexBuffer = new VertexBuffer(graphicsDevice, typeof(VertexPositionColor), vertices.Length, BufferUsage.WriteOnly);
            vertexBuffer.SetData(vertices);
        }
    }
}
