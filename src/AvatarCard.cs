using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarCashDash
{
    class AvatarCard
    {
        // Image size for the avatar card.
        const int AVATARIMAGEWIDTH = 295;
        const int AVATARIMAGEHEIGHT = 166;

        // This is all used to create the avatar itself.
        public AvatarDescription AvatarDescription;
        public AvatarRenderer AvatarRenderer;
        public AvatarBlendedAnimation BlendedAvatarAnimation;
        public Vector3 Rotation = Vector3.Zero;
        public Vector3 Position = Vector3.Zero;
        public RenderTarget2D RenderTarget;
        public PlayerIndex PlayerIndex;
        public Texture2D CurrentFrame;
        public AvatarAnimationPreset lastPreset;
        public string GamerTag;

        // Ready/not ready text
        Model tick;
        Model cross;
        Model status;
        float statusYRotations = 0.0f;

        public void Initialize(GraphicsDevice graphics, ContentManager content)
        {
            // Work out if this is a male or female avatar.
            if (AvatarDescription.BodyType == AvatarBodyType.Male)
            {
                lastPreset = AvatarAnimationPreset.MaleSurprised;
            }
            else
            {
                lastPreset = AvatarAnimationPreset.FemaleAngry;
            }

            // Set up the blended animations for the avatar.
            BlendedAvatarAnimation = new AvatarBlendedAnimation(
                new AvatarAnimation(lastPreset));

            // Sort out the matrices etc
            Rotation = new Vector3(0, MathHelper.ToRadians(180.0f), 0);
            AvatarRenderer.World = Matrix.CreateRotationY(Rotation.Y) *
                Matrix.CreateScale(1.4f);
            AvatarRenderer.Projection = Matrix.CreatePerspectiveFieldOfView(
                                            MathHelper.ToRadians(45.0f),
                                            graphics.Viewport.AspectRatio,
                                            0.01f, 200.0f);
            AvatarRenderer.View = Matrix.CreateLookAt(new Vector3(0, 1.2f, 3),
                                                      new Vector3(0, 1.2f, 0),
                                                      Vector3.Up);

            // Set up some render targets for the avatars.
            PresentationParameters pp = graphics.PresentationParameters;
            RenderTarget = new RenderTarget2D(graphics, AVATARIMAGEWIDTH, AVATARIMAGEHEIGHT,
                false, SurfaceFormat.Color, DepthFormat.Depth24,
                pp.MultiSampleCount, RenderTargetUsage.DiscardContents);
            
            // Load 3D text test models
            tick = content.Load<Model>("Assets\\3DModels\\status\\tick");
            cross = content.Load<Model>("Assets\\3DModels\\status\\cross");
            status = cross;
        }

        public void Update(GameTime gameTime, GraphicsDevice graphics, bool ready, SpriteBatch spriteBatch,
            SpriteFont font)
        {
            // Update the time on the blended animation.
            BlendedAvatarAnimation.Update(gameTime.ElapsedGameTime, true);

            // Draw an avatar into a texture render target
            graphics.BlendState = BlendState.NonPremultiplied;

            graphics.SetRenderTarget(RenderTarget);
            graphics.Clear(Color.Transparent);
            
            AvatarRenderer.Draw(BlendedAvatarAnimation.BoneTransforms,
                BlendedAvatarAnimation.Expression);

            // Build a string with their gamer tag and ready state
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            string stringToDraw;

            stringToDraw = GamerTag;

            if (ready)
            {
                stringToDraw += " Ready";
            }
            else
            {
                stringToDraw += " Not Ready";
            }

            spriteBatch.End();

            // Update the rotation of the 3D models
            statusYRotations += 0.02f;

            // Set the correct model to use
            if (ready)
            {
                status = tick;
            }
            else
            {
                status = cross;
            }

            graphics.DepthStencilState = DepthStencilState.Default;
            graphics.BlendState = BlendState.Opaque;
            // Draw a 3D model next to the avatar to indicate their ready/not ready state
            Matrix[] bones = new Matrix[status.Bones.Count];
            status.CopyAbsoluteBoneTransformsTo(bones);
            
            foreach (ModelMesh mesh in status.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = bones[mesh.ParentBone.Index] *
                        Matrix.CreateRotationY(statusYRotations) *
                        Matrix.CreateTranslation(new Vector3(25, 70, 10)) *
                        Matrix.CreateScale(0.025f);
                    effect.View = AvatarRenderer.View;
                    effect.Projection = AvatarRenderer.Projection;
                }
                mesh.Draw();
            }

            graphics.SetRenderTarget(null);
            CurrentFrame = RenderTarget;
        }
    }
}
