/*
 * Simulates a shower of falling banknotes from a fixed-size pool of ModelEntity records. Each
 * record has its own scale, fall speed, sideways drift, spin and frame rate, and Update moves the
 * records while Draw renders them. The seven models in tapeModels are frames of one animation, and
 * each entity's CurrentIndex picks which frame Draw renders; for example, an entity at FPS 8 moves
 * to the next frame once more than 0.125 s has built up, and wraps from index 6 back to 0.
 * Construct with the pool size, call LoadContent before the first Draw, and then set IsRunning,
 * because Update and Draw do nothing while it is false. Entities exist from construction, but the
 * model array holds only nulls until LoadContent fills it. Bills that fall below ENDHEIGHT are
 * replaced by fresh ones at STARTHEIGHT, so the pool size never changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AvatarCashDash
{
    /// <summary>
    /// This class handles the animated 3D dollar bill models that fall down the screen
    /// while their textures play an animation sequence.
    /// </summary>
    public class AnimatedModels
    {
        /// <summary>
        /// The minimum allowed scale for the model mesh
        /// </summary>
        private const float MINSCALE = 0.01f;
        /// <summary>
        /// The maximum allowed scale for the model mesh
        /// </summary>
        private const float MAXSCALE = 0.05f;
        /// <summary>
        /// The minimum allowed FPS for the 2D image animation sequence of the textures
        /// </summary>
        private const float MINFPS = 4f;
        /// <summary>
        /// The maximum allowed FPS for the 2D image animation sequence of the textures
        /// </summary>
        private const float MAXFPS = 16f;
        /// <summary>
        /// The minimum allowed gravity for the models to fall
        /// </summary>
        private const float MINGRAVITY = 2.5f;
        /// <summary>
        /// The maximum allowed gravity for the models to fall
        /// </summary>
        private const float MAXGRAVITY = 5f;
        /// <summary>
        /// The movement speed for the floating dollar bills
        /// </summary>
        private const float MOVEMENTSPEED = 0.2f;
        /// <summary>
        /// The height that the items start falling from
        /// </summary>
        private const float STARTHEIGHT = 15.5f;
        /// <summary>
        /// The height that the items end falling at and are destroyed from the list
        /// </summary>
        private const float ENDHEIGHT = -4.9f;

        /// <summary>
        /// The random object used to produce random numbers used in the randomisation process
        /// </summary>
        private Random random;

        /// <summary>
        /// The models array that stores dollar_bill_frame_1 to dollar_bill_frame_7
        /// </summary>
        private Model[] tapeModels;

        /// <summary>
        /// A list of ModelEntities that store each dollar bill model
        /// </summary>
        List<ModelEntity> modelEntities = new List<ModelEntity>();

        /// <summary>
        /// If true the models will run, else they won't
        /// </summary>
        public bool IsRunning;

        /// <summary>
        /// Construcs a new instance of the AnimatedModels class
        /// </summary>
        /// <param name="numEntities"></param>
        public AnimatedModels(int numEntities)
        {
            // 7 models named dollar_bill_frame_1 to dollar_bill_frame_7
            tapeModels = new Model[7];

            // One generator is shared by every NewModelEntity call, both here in the constructor
            // and for replacements in Update. Next's upper bound is exclusive: gravity is
            // Next(250, 500) / 100, giving a fall of 2.50 to 4.99 units per second, and FPS is
            // Next(40, 160) / 10, giving 4.0 to 15.9 texture frames per second.
            random = new Random();

            // Instantiate the items to fall
            for (int i = 0; i < numEntities; i++)
                modelEntities.Add(NewModelEntity());
        }

        /// <summary>
        /// Loads the tape models from the content pipeline
        /// </summary>
        /// <param name="content">The active Content Manager from the screen that called LoadContent in this class</param>
        public void LoadContent(ContentManager content)
        {
            // Loaded dollar_bill_frame_1 to dollar_bill_frame_7
            for (int i = 0; i < 7; i++)
                tapeModels[i] = content.Load<Model>(@"Assets\3DModels\particles\dollarbills\dollar_bill_frame_" + (i + 1));
        }

        /// <summary>
        /// Updates the shower of models and plays the animation sequence on the textures
        /// </summary>
        /// <param name="gametime">GameTime object supplied by the Update method of the MainGame screen</param>
        public void Update(GameTime gametime)
        {
            // Only update if told to do so in the Update method of the calling screen
            if (IsRunning)
            {
                // Get the elapsed time as a float
                float elapsedtime = (float)gametime.ElapsedGameTime.TotalSeconds;

                // Go through the list of ModelEntities
                foreach (ModelEntity me in modelEntities)
                {
                    // Update the elapsed time
                    me.ElapsedTime += elapsedtime;

                    // Check to see if enough time has elapsed to swap the textures on the model
                    if (me.ElapsedTime > 1f / me.FPS)
                    {
                        // Increment the index variable
                        me.CurrentIndex++;

                        // If the index variable is too big, reset to 0
                        if (me.CurrentIndex > tapeModels.Length - 1)
                            me.CurrentIndex = 0;

                        // Reset the variable
                        me.ElapsedTime = 0;
                    }

                    // Apply the rotation to the current one
                    me.CurrentRotation += (me.Rotation * MOVEMENTSPEED);

                    // Update the Y position with gravity, so should increase/decrease speed of descent
                    me.CurrentPosition.Y -= me.MyGravity * elapsedtime;

                    // Allow the items to float from left to right of the screen for fun
                    me.CurrentPosition.X += (me.XAxisFloatOffset * MOVEMENTSPEED);
                }

                // Anything that has fallen below the end height is removed from the list
                // and replaced with a new model, so the list never becomes too long
                for (int i = 0; i < modelEntities.Count; i++)
                {
                    // Check the Y value of the element
                    if (modelEntities[i].CurrentPosition.Y < ENDHEIGHT)
                    {
                        // If it fails, remove it and create a new model
                        modelEntities.RemoveAt(i);

                        // Decrement the i, as we now have 1 less element to go through
                        i--;

                        // The replacement goes on the end of the list, so this same loop reaches
                        // it later. It starts at STARTHEIGHT 15.5, which is above ENDHEIGHT -4.9,
                        // so it is never removed in the pass that created it, and the count stays
                        // at numEntities. The i-- above makes the loop look at index i again,
                        // which now holds the element that followed the removed one. Example: with
                        // MyGravity 4.0 a bill takes (15.5 + 4.9) / 4.0 = 5.1 seconds to drop out.
                        modelEntities.Add(NewModelEntity());
                    }
                }
            }
        }

        /// <summary>
        /// Draws the model to the active spritebatch and game window.
        /// </summary>
        /// <param name="gametime">GameTime object given to method by Draw method of MainGame screen</param>
        /// <param name="view">Camera view matrix</param>
        /// <param name="projection">Matrix projection object that defines the size of the object being drawn</param>
        public void Draw(GameTime gametime, Matrix view, Matrix projection)
        {
            // Only draw if told to do so in Draw method of calling screen
            if (IsRunning)
            {
                // Go through the list of ModelEntities and draw the models
                foreach (ModelEntity me in modelEntities)
                {
                    // Instantiate the new model object
                    Model model = null;

                    // Set the new model from the array of models based on the value of the current index variable
                    model = tapeModels[me.CurrentIndex];

                    // Create the matrix array for the new loaded model
                    Matrix[] transforms = new Matrix[model.Bones.Count];

                    // Apply the matrix to the non-targeted bones
                    model.CopyAbsoluteBoneTransformsTo(transforms);

                    // Process each mesh in the model and draw it
                    foreach (ModelMesh mesh in model.Meshes)
                    {
                        // Apply the effect to the mesh
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            // Enable default lighting
                            effect.EnableDefaultLighting();

                            // Set the world matrix to each mesh that needs drawing, together
                            // with its absolute transformation matrix.
                            effect.World =
                                transforms[mesh.ParentBone.Index] *
                                Matrix.CreateScale(me.Scale) *
                                Matrix.CreateFromYawPitchRoll(me.CurrentRotation.Y, me.CurrentRotation.X, me.CurrentRotation.Z) *
                                Matrix.CreateTranslation(me.CurrentPosition);

                            // Set the view and projection matrix
                            effect.View = view;
                            // View and projection come from the caller on every Draw, so all bills
                            // share the caller's camera. The world matrix above scales, then
                            // rotates, then translates, so each bill spins about its own origin
                            // before it is placed at CurrentPosition.
                            effect.Projection = projection;
                        }

                        // Draw the mesh, using the effects set above.
                        mesh.Draw();
                    }
                }
            }
        }

        /// <summary>
        /// Controls how the ModelEntity objects are made
        /// </summary>
        /// <returns>A ModelEntity object to the calling method</returns>
        private ModelEntity NewModelEntity()
        {
            // Instantiate the new ModelEntity object
            ModelEntity me = new ModelEntity();

            // Apply a random number to the scale value of the object
            me.Scale = random.Next(1, 6) / 100f;

            // Affects how fast the object falls
            me.MyGravity = random.Next(250, 500) / 100f;

            // Apply the Y height of the elements to fall from
            me.CurrentPosition.Y = STARTHEIGHT;

            // Apply random width/x to the starting position of the model entities
            me.CurrentPosition.X = random.Next(-5, 5);

            // Apply random width/z to the starting position of the model entities
            me.CurrentPosition.Z = random.Next(-15, 15);

            // Apply a random FPS to the texture change over time
            me.FPS = random.Next((int)MINFPS * 10, (int)MAXFPS * 10) / 10f;

            // This sets whether the object floats to the left x-axis or the right x-axis,
            // it chooses which one based on the random number it generates
            int rand = random.Next(2);

            // Check the value of rand
            switch (rand)
            {
                // Left
                case 0:
                    // Gives an offset in [0, 0.5). Update adds a fifth of it (MOVEMENTSPEED 0.2)
                    // to X on every call, so this case drifts toward +X by up to 0.1 units per
                    // update, however much time has passed.
                    me.XAxisFloatOffset = (float)random.NextDouble() / 2;
                    break;

                // Right
                case 1:
                    // Mirrors the case above with an offset in (-0.5, 0], which drifts toward -X
                    // by up to 0.1 units per update. random.Next(2) returns only 0 or 1, so
                    // exactly one of the two cases always runs.
                    me.XAxisFloatOffset = -(float)random.NextDouble() / 2;
                    break;
            }

            // Apply random rotation value to the model, depending on the value of the random number
            switch (random.Next(2))
            {
                // Apply the number to the x-axis rotation
                case 0:
                    // CurrentRotation starts at zero, so this sets a fixed pitch tilt of -20 to 19
                    // degrees. Draw passes CurrentRotation.X as pitch in CreateFromYawPitchRoll.
                    me.CurrentRotation.X += MathHelper.ToRadians(random.Next(-20, 20));
                    // The spin goes on Rotation.Y, which Draw uses as yaw. Update adds Rotation
                    // times 0.2 on every call, so a value of 0.5 here turns the bill by 0.1
                    // radians per update.
                    me.Rotation.Y = (float)random.NextDouble();
                    break;

                // Apply the number to the z-axis rotation
                case 1:
                    // Sets a fixed roll of 45 to 134 degrees, because Draw passes
                    // CurrentRotation.Z as roll.
                    me.CurrentRotation.Z += MathHelper.ToRadians(random.Next(45, 135));
                    // In this case the spin goes on pitch instead, and Rotation.Y stays zero, so
                    // yaw never changes for this bill.
                    me.Rotation.X = (float)random.NextDouble();
                    break;
            }

            // Return the object to the calling method
            return me;
        }
    }

    /// <summary>
    /// This class stores information about the model entity that has been added to the modelEntities list
    /// </summary>
    public class ModelEntity
    {
        /// <summary>
        /// Stores the current vector position in game space
        /// </summary>
        public Vector3 CurrentPosition = Vector3.Zero;

        /// <summary>
        /// Stores the current vector rotation in game space
        /// </summary>
        public Vector3 CurrentRotation = Vector3.Zero;

        /// <summary>
        /// Stores the rotation vector in game space
        /// </summary>
        public Vector3 Rotation = Vector3.Zero;

        /// <summary>
        /// The value that holds the current index of the models array
        /// </summary>
        public int CurrentIndex;

        /// <summary>
        /// The value that holds the time that has elapsed
        /// </summary>
        public float ElapsedTime;

        /// <summary>
        /// The value that holds the scale of the object in game space
        /// </summary>
        public float Scale = 1f;

        /// <summary>
        /// The value that holds the speed of the animation, i.e. values represents the textures
        /// changing over time
        /// </summary>
        public float FPS = 1f;

        /// <summary>
        /// The gravity value that means the object falls at a certain speed
        /// </summary>
        public float MyGravity = 9.81f;

        /// <summary>
        /// The value that makes the model float left and right of the screen a little bit
        /// </summary>
        public float XAxisFloatOffset = 0f;
    }
}
