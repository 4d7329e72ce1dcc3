/*
 * Spawns bursts of short-lived 3D model particles at a point and moves them every frame.
 * ReleaseParticles appends Object3D entries to the public Models list, each with a random upward
 * direction, a lifetime of one or two seconds and a fixed speed. Update then pulls each particle
 * down with gravity, caps its vertical speed, advances its position and drops it once its life
 * runs out. Models is the only shared state, so any code that renders the particles reads the same
 * list these two methods fill and prune.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace AvatarCashDash
{
    public class Particles3D
    {
        /// <summary>
        /// Normal gravity
        /// </summary>
        private const float GRAVITY = 0.981f;
        /// <summary>
        /// Speed of particles
        /// </summary>
        private const float SPEED = 20f;
        /// <summary>
        /// Max terminal velocity
        /// </summary>
        private const float TERMINALVELOCITY = 5.4f;

        /// <summary>
        /// List of models we have
        /// </summary>
        public List<Object3D> Models = new List<Object3D>();

        /// <summary>
        /// Random number generator
        /// </summary>
        private Random random = new Random();

        /// <summary>
        /// Update any current models
        /// </summary>
        public void Update(GameTime gameTime)
        {
            //How long has it been since last call
            float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            //Update falling objects
            for (int i = 0; i < Models.Count; i++)
            {
                //Decrease life
                Models[i].Life -= deltaTime;

                //If life is up, remove from model
                if (Models[i].Life <= 0)
                {
                    Models.RemoveAt(i);
                    // RemoveAt shifts the later particles down one slot, so i is stepped back and
                    // the particle moved into slot i is still visited this frame.
                    i--;
                }
                //else update position
                else
                {
                    //Decrease downward velocity due to gravity
                    Models[i].Velocity.Y -= (GRAVITY * deltaTime);
                    //Clamp to a terminal velocity
                    Models[i].Velocity.Y = MathHelper.Clamp(Models[i].Velocity.Y, -TERMINALVELOCITY, TERMINALVELOCITY);

                    //Update position
                    Models[i].Position += Models[i].Velocity * Models[i].Speed * deltaTime;

                    //Increase alpha value
                    if (Models[i].Alpha < 255) { Models[i].Alpha++; }
                }
            }
        }

        /// <summary>
        /// Create a random burst around given position and model
        /// </summary>
        public void ReleaseParticles(int amount, Vector3 startPosition, Model model)
        {
            //Loop to create each particle
            for (int i = 0; i < amount; i++)
            {
                //Create object
                Object3D particle = new Object3D();

                //Setup position
                particle.Position = startPosition;
                particle.Model = model;
                particle.Rotation = (float)random.NextDouble();
                // Random.Next excludes its upper bound, so Next(1, 2) always returns 1 and every
                // particle gets a scale of 1/45.
                particle.Scale = (random.Next(1, 2) / 45f);
                particle.Velocity = RandomVector3();
                // Next(1, 3) returns 1 or 2, giving whole-second lifetimes that Update counts
                // down.
                particle.Life = random.Next(1, 3);
                particle.Speed = SPEED;

                //Add to list
                Models.Add(particle);
            }
        }

        /// <summary>
        /// Returns a vector3 with random X, Y, Z values
        /// </summary>
        private Vector3 RandomVector3()
        {
            Vector3 direction = Vector3.Zero;
            direction.X = random.Next(-100, 100);
            // Y is always 50 to 99 while X and Z span -100 to 99, so every burst starts upward and
            // the vector is never zero when normalised; for example (0, 50, 0) becomes (0, 1, 0).
            direction.Y = random.Next(50, 100);
            direction.Z = random.Next(-100, 100);
            direction.Normalize();
            return direction;
        }
    }
}
