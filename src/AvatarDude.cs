/*
 * Drives one avatar: it holds the character's renderer, animation clips, money counters and
 * collision spheres. Each frame a caller steers it with one of the movement methods, which move
 * Position for human players and turn the renderer's world matrix. The caller then calls Update,
 * which sets view and projection, advances the clip chosen by CurrentType and stores its bone
 * transforms, and then Draw, which renders those transforms. CurrentType is the shared state:
 * movement switches it between Run and random idles, Update switches it back from one-shot clips,
 * and EndOfAnimation triggers a new random idle. No constructor fills IdleAnimations or
 * CustomAnimations, so both must be assigned before the clips that use them play.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using CustomAvatarAnimation;
using System.Xml.Serialization;

namespace AvatarCashDash
{
    // an enum of animation values, just to make it easier to animate our avatar dudes
    public enum AnimationType
    {
        /// <summary>
        /// Update uses the numeric value of Idle1 to Idle4 directly as the index into
        /// IdleAnimations, and Walk's value of 4 sizes that array, so these four must stay first
        /// and in order.
        /// </summary>
        Idle1, //must start at 0!
        Idle2,
        Idle3,
        Idle4,
        /// <summary>
        /// Walk and the values after it are offset by Walk to index CustomAnimations, so Walk maps
        /// to slot 0 and Run to slot 1.
        /// </summary>
        Walk,
        Run,
        Faint,
        Laugh,
        Laugh1,
        Wave,
        Celebrate1,
        Celebrate2,
        Celebrate3,
        Commiserate1,
        Commiserate2,
        Commiserate3,
        Count
    }

    public class AvatarDude
    {
        //-------------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------------
        //                                  Const values
        //-------------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------------

        //  General animations
        private const int MAXHAPPYANIMATIONS            = 4;
        /// <summary>
        /// Each MAX constant is the exclusive bound passed to Random.Next in its matching Set
        /// method and must equal that switch's case count; for example, a bound of 4 yields 0 to 3.
        /// Raising a bound without adding cases sends the extra values to the default preset.
        /// </summary>
        private const int MAXSADANIMATIONS              = 4;
        private const int MAXWAITINGANIMATIONS          = 6;
        private const int MAXJUSCHILLINANIMATIONS       = 8;

        //  General collection
        private const float PLAYERCOLLISIONAREA         = 0.3f;
        /// <summary>
        /// Added only for human players, giving them a radius of 0.4 against 0.3 for AI dudes.
        /// </summary>
        private const float PLAYERCOLLISIONAREAGAMERADJUST = 0.1f;

        //-------------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------------
        //                                  Member variables
        //-------------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------------

        Random random = new Random();

        // idle animations 
        public AvatarAnimation[] IdleAnimations = new AvatarAnimation[(int)AnimationType.Walk];

        // the current end of game generic postures on which the current victory / loss cue is based
        AvatarAnimation[] CelebrateAnimations = new AvatarAnimation[3];
        /// <summary>
        /// Filled by SetupEndAnimations; index 0 to 2 plays for Celebrate1 to Celebrate3 and
        /// Commiserate1 to Commiserate3 respectively.
        /// </summary>
        AvatarAnimation[] CommiserateAnimations = new AvatarAnimation[3];

        // other animations
        private AvatarAnimation laughAnimation = new AvatarAnimation(AvatarAnimationPreset.MaleLaugh);
        /// <summary>
        /// Laugh and Laugh1 share laughAnimation, and Update rewinds it to zero whenever it reaches
        /// its end, so switching between them continues from the shared position.
        /// </summary>
        private AvatarAnimation waveAnimation = new AvatarAnimation(AvatarAnimationPreset.Wave);
        /// <summary>
        /// Slot 0 serves both Walk and Faint, and slot 1 serves Run. Update reads these slots
        /// without null checks.
        /// </summary>
        public CustomAvatarAnimationPlayer[] CustomAnimations = new CustomAvatarAnimationPlayer[2];
        /// <summary>
        /// A default expression passed unchanged to every Draw call, so the face never changes with
        /// the body animation.
        /// </summary>
        private AvatarExpression customExpression = new AvatarExpression();

        /// <summary>
        /// Set when an idle clip reaches its end, which makes Update pick a new random idle and
        /// clear it again.
        /// </summary>
        public bool EndOfAnimation;
        /// <summary>
        /// Null until the first Update; Draw renders nothing while it is null.
        /// </summary>
        private IList<Matrix> currentBoneTransforms;
        /// <summary>
        /// Defaults to Idle1, so the first Update plays IdleAnimations[0].
        /// </summary>
        public AnimationType CurrentType;

        /// <summary>
        /// Scratch matrix rebuilt from Rotation, Position and Scale at the start of every movement
        /// method and of Update.
        /// </summary>
        Matrix world = new Matrix();
        public AvatarDescription Description;
        public AvatarRenderer Renderer;
        public Model BankModel;
        public Vector3 Position = Vector3.Zero;
        public Vector3 Target = Vector3.Zero;
        public Vector3 Rotation = Vector3.Zero;
        public Vector3 BankPosition = Vector3.Zero;
        public string GamerTag = "";
        public float Scale = 1f;
        public float Speed = 1f;
        public int Cash;
        public int Debt;
        public int JunkBonds;

        bool isAI;
        /// <summary>
        /// Read-only; only the four-argument constructor can set it, so the other constructors
        /// always create human-controlled dudes.
        /// </summary>
        public bool IsAI { get { return isAI; } }

        public float DEBTDUMPPROBABILITY = 0.5f;
        public float DEBTDUMPWAIT = 3f;

        public float DebtDumpElapsed;

        public Vector3 DestinationBank = Vector3.Zero;

        /// <summary>
        /// A new sphere is built on every read, centred on Position and not on the rendered
        /// translation.
        /// </summary>
        public BoundingSphere PlayerSphere
        {
            get
            {
                if (!isAI)
                    return new BoundingSphere(Position, (PLAYERCOLLISIONAREA + PLAYERCOLLISIONAREAGAMERADJUST));
                else
                    return new BoundingSphere(Position, PLAYERCOLLISIONAREA);         
            }
        }

        /// <summary>
        /// BankModel must be assigned before this is read. The radius comes from the first mesh's
        /// own bounding sphere and is not multiplied by Scale.
        /// </summary>
        public BoundingSphere BankSphere
        {
            get
            {
                return new BoundingSphere(BankPosition, BankModel.Meshes[0].BoundingSphere.Radius);
            }
        }

        public AIActions CurrentAction;
        public int DEBTDUMPAT = 300;
        public int MINDUMP = 300;
        public int amountToDump;
        public float timeSinceLastDump;
        public float TIMEBETWEENDUMPS = 0.25f;
        public Texture2D GamerPic;
        public Texture2D ScoreCard;

        public Vector2 _2DHeading = Vector2.Zero;

        /// <summary>
        /// Creates a human-controlled dude from a given description. All constructors build the
        /// renderer from the description and fill the end-of-game clip arrays.
        /// </summary>
        public AvatarDude(string gamertag, Vector3 position, AvatarDescription description)
        {
            GamerTag = gamertag;
            Position = position;
            Description = description;
            Renderer = new AvatarRenderer(Description);
            SetupEndAnimations();
        }

        /// <summary>
        /// The only constructor that can mark the dude as AI, which changes movement thresholds,
        /// skips Position updates and shrinks PlayerSphere.
        /// </summary>
        public AvatarDude(string gamertag, Vector3 position, AvatarDescription description, bool isAI)
        {
            GamerTag = gamertag;
            Position = position;
            Description = description;
            Renderer = new AvatarRenderer(description);
            this.isAI = isAI;
            SetupEndAnimations();
        }

        /// <summary>
        /// Creates a human-controlled dude with a randomly generated avatar description.
        /// </summary>
        public AvatarDude(string gamertag, Vector3 position)
        {
            GamerTag = gamertag;
            Position = position;
            Description = AvatarDescription.CreateRandom();
            Renderer = new AvatarRenderer(Description);
            SetupEndAnimations();
        }

        /// <summary>
        /// Turns the avatar toward the stick direction, moves Position for human players, and
        /// switches between Run and idle. If the stick is inside the dead zone, the heading stays
        /// as the renderer's current forward, so the avatar keeps facing its last direction.
        /// </summary>
        public void UpdateAvatarMovement(GameTime gameTime, Vector2 leftThumbStick)
        {
            Vector3 headingLeftRight = Renderer.World.Forward;

            // Translation comes before scale in this product, so Position is scaled too; for
            // example, Scale 2 with Position (1,0,0) puts the model at (2,0,0).
            world = Matrix.CreateRotationY(this.Rotation.Y) *
                            Matrix.CreateRotationX(this.Rotation.X) *
                            Matrix.CreateRotationZ(this.Rotation.Z) *
                            Matrix.CreateTranslation(this.Position) *
                            Matrix.CreateScale(this.Scale);

            Vector3 forward = Vector3.Zero;
            // Humans need a stick length above 0.5, while AI input only needs to exceed 0.002, so
            // small computed AI headings still turn the avatar.
            if (leftThumbStick.Length() > 0.5f && isAI == false || leftThumbStick.Length() > 0.002f && isAI == true )
            {
                leftThumbStick.Normalize();
                //convert our 2D movement (left/right/fwd/back) into a 3D vector
                headingLeftRight.X = leftThumbStick.X;
                headingLeftRight.Y = 0;
                // Stick up is positive Y, which becomes negative Z, the forward direction in XNA's
                // right-handed space.
                headingLeftRight.Z = -leftThumbStick.Y;

                //rotate our 3D vector to take camera's position & rotation into consideration
                headingLeftRight = Vector3.Transform(headingLeftRight, Matrix.CreateRotationY(0));

                //normalize the direction of travel
                headingLeftRight.Normalize();

                // A per-frame nudge proportional to elapsed time, for example 16.67 ms times
                // 0.0009 gives about 0.015 units. It is added only to world.Translation, not to
                // Position, so it never accumulates across frames.
                forward = headingLeftRight * ((float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.0009f);

                // Movement overrides whatever animation is running, including laughs and
                // end-of-game clips, with Run.
                CurrentType = AnimationType.Run;
            }
            else
            {
                // On stopping, a new idle is chosen only if the dude was running, so other
                // animations keep playing.
                if (CurrentType == AnimationType.Run)
                    PlayRandomIdle();
            }

            // Replacing the orientation rows discards the rotation from Rotation and the scale
            // factor, leaving a unit basis built from the heading. Up is recomputed from Right and
            // Forward so the three rows stay perpendicular.
            world.Forward = headingLeftRight;
            world.Right = Vector3.Cross(world.Forward, Vector3.Up);
            world.Right = Vector3.Normalize(world.Right);

            world.Up = Vector3.Cross(world.Right, world.Forward);
            world.Up = Vector3.Normalize(world.Up);

            world.Translation += forward;
            
            float scalar = 0.125f;

            // The stick was normalized above, so a stick at (0.6, 0) becomes (1, 0) and moves
            // Position.X by 0.125 per call, regardless of frame time. Any stick of length 0.5 or
            // less has both components at most 0.5, so it never moves.
            if (leftThumbStick.X > 0.5f || leftThumbStick.X < -0.5f)
            {
                if (!isAI)
                    Position.X += leftThumbStick.X * scalar;
            }

            if (leftThumbStick.Y > 0.5f || leftThumbStick.Y < -0.5f)
            {
                if (!isAI)
                    Position.Z -= leftThumbStick.Y * scalar;
            }

            
            // Renderer.World is set only by this method and UpdateAvatarMovementFace; Update
            // computes world but does not hand it to the renderer.
            if (Renderer != null)
            {
                Renderer.World = world;
            }
        }

        /// <summary>
        /// Moves Position opposite to the stick for human players; for example, (0.8, 0) normalizes
        /// to (1, 0), is inverted to (-1, 0), and lowers Position.X by 0.125. It leaves the
        /// renderer's world and CurrentType untouched, and the negate argument does not affect the
        /// result.
        /// </summary>
        public void UpdateAvatarMovement(GameTime gameTime, Vector2 leftThumbStick, bool negate)
        {
            Vector3 headingLeftRight = Renderer.World.Forward;

            world = Matrix.CreateRotationY(this.Rotation.Y) *
                            Matrix.CreateRotationX(this.Rotation.X) *
                            Matrix.CreateRotationZ(this.Rotation.Z) *
                            Matrix.CreateTranslation(this.Position) *
                            Matrix.CreateScale(this.Scale);

            Vector3 forward = Vector3.Zero;
            // Inversion happens only past the 0.5 dead zone; below it, neither component can
            // exceed 0.5, so no axis moves.
            if (leftThumbStick.Length() > 0.5f)
            {
                leftThumbStick.Normalize();
                leftThumbStick *= -1; 
            }

            float scalar = 0.125f;

            if (leftThumbStick.X > 0.5f || leftThumbStick.X < -0.5f)
            {
                if (!isAI)
                    Position.X += leftThumbStick.X * scalar;
            }

            if (leftThumbStick.Y > 0.5f || leftThumbStick.Y < -0.5f)
            {
                if (!isAI)
                    Position.Z -= leftThumbStick.Y * scalar;
            }
        }

        /// <summary>
        /// Turns the avatar to face the stick direction and hands the world matrix to the renderer,
        /// but never changes Position or CurrentType. This lets a caller orient a dude without
        /// moving or animating it.
        /// </summary>
        public void UpdateAvatarMovementFace(GameTime gameTime, Vector2 leftThumbStick)
        {
            Vector3 headingLeftRight = Renderer.World.Forward;

            world = Matrix.CreateRotationY(this.Rotation.Y) *
                            Matrix.CreateRotationX(this.Rotation.X) *
                            Matrix.CreateRotationZ(this.Rotation.Z) *
                            Matrix.CreateTranslation(this.Position) *
                            Matrix.CreateScale(this.Scale);

            Vector3 forward = Vector3.Zero;
            if (leftThumbStick.Length() > 0.5f && isAI == false || leftThumbStick.Length() > 0.002f && isAI == true)
            {
                leftThumbStick.Normalize();
                //convert our 2D movement (left/right/fwd/back) into a 3D vector
                headingLeftRight.X = leftThumbStick.X;
                headingLeftRight.Y = 0;
                headingLeftRight.Z = -leftThumbStick.Y;

                //rotate our 3D vector to take camera's position & rotation into consideration
                headingLeftRight = Vector3.Transform(headingLeftRight, Matrix.CreateRotationY(0));

                //normalize the direction of travel
                headingLeftRight.Normalize();

                // Applies the same time-scaled nudge as UpdateAvatarMovement, added only to this
                // frame's translation.
                forward = headingLeftRight * ((float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.0009f);
            }

            world.Forward = headingLeftRight;
            world.Right = Vector3.Cross(world.Forward, Vector3.Up);
            world.Right = Vector3.Normalize(world.Right);

            world.Up = Vector3.Cross(world.Right, world.Forward);
            world.Up = Vector3.Normalize(world.Up);

            world.Translation += forward;
   
            if (Renderer != null)
            {
                Renderer.World = world;
            }
        }

        /// <summary>
        /// Sets camera matrices, advances the clip selected by CurrentType by the frame time, and
        /// stores its bone transforms for Draw. One-shot clips either rewind and hand control to
        /// Run, rewind and repeat, or raise EndOfAnimation so a random idle follows.
        /// </summary>
        public void Update(GameTime gameTime, Camera3D camera, float aspectRatio, bool useAnimationBlending)
        {
            // set our renderer view + projection
            Renderer.View = Matrix.CreateLookAt(camera.Position, camera.Target, camera.Up);
            // Uses a 45 degree field of view with near and far planes at 1 and 10000 units.
            Renderer.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspectRatio, 1, 10000);

            world = Matrix.CreateRotationY(this.Rotation.Y) *
                            Matrix.CreateRotationX(this.Rotation.X) *
                            Matrix.CreateRotationZ(this.Rotation.Z) *
                            Matrix.CreateTranslation(this.Position) *
                            Matrix.CreateScale(this.Scale);

            // Idle types index IdleAnimations directly, so each entry must be assigned before an
            // idle plays.
            if (((int)CurrentType) <= (int)AnimationType.Idle4)
            {

                IdleAnimations[(int)CurrentType].Update(gameTime.ElapsedGameTime, false);
                currentBoneTransforms = IdleAnimations[(int)CurrentType].BoneTransforms;
                // An exact equality test, so EndOfAnimation relies on the clip clamping its
                // position at Length when played without looping.
                if (IdleAnimations[(int)CurrentType].CurrentPosition == IdleAnimations[(int)CurrentType].Length)
                {
                    EndOfAnimation = true;
                }
            }
            else if (CurrentType == AnimationType.Walk)
            {
                //Multiply by 3 to speed up walk animation speed
                TimeSpan time = gameTime.ElapsedGameTime;
                // Triples elapsed time so the walk cycle plays three times faster; for example, a
                // 16 ms frame advances it by 48 ms.
                time = TimeSpan.FromTicks(time.Ticks * 3);

                CustomAnimations[0].Update(time, true);
                currentBoneTransforms = CustomAnimations[0].BoneTransforms;
            }
            else if (CurrentType == AnimationType.Run)
            {
                TimeSpan time = gameTime.ElapsedGameTime;
                time = TimeSpan.FromTicks(time.Ticks);
                CustomAnimations[1].Update(time, true);
                currentBoneTransforms = CustomAnimations[1].BoneTransforms;
            }
            else if (CurrentType == AnimationType.Faint)
            {
                TimeSpan time = gameTime.ElapsedGameTime;
                time = TimeSpan.FromTicks(time.Ticks);
                // Faint plays slot 0, the Walk clip, once without looping and then rewinds it. It
                // hands control to Run, so after fainting the dude appears to run until movement
                // stops.
                CustomAnimations[0].Update(time, false);
                currentBoneTransforms = CustomAnimations[0].BoneTransforms;
                if (CustomAnimations[0].CurrentPosition == CustomAnimations[0].Length)
                {
                    CustomAnimations[0].CurrentPosition = TimeSpan.FromTicks(0);
                    CurrentType = AnimationType.Run;
                }
            }
            else if (CurrentType == AnimationType.Laugh)
            {
                TimeSpan time = gameTime.ElapsedGameTime;
                time = TimeSpan.FromTicks(time.Ticks);
                laughAnimation.Update(time, false);
                currentBoneTransforms = laughAnimation.BoneTransforms;
                // Laugh plays once, rewinds the shared laugh clip, and switches to Run.
                if (laughAnimation.CurrentPosition == laughAnimation.Length)
                {
                    laughAnimation.CurrentPosition = TimeSpan.FromTicks(0);
                    CurrentType = AnimationType.Run;
                }
            }
            else if (CurrentType == AnimationType.Laugh1)
            {
                TimeSpan time = gameTime.ElapsedGameTime;
                time = TimeSpan.FromTicks(time.Ticks);
                laughAnimation.Update(time, false);
                currentBoneTransforms = laughAnimation.BoneTransforms;
                // Laugh1 rewinds without changing CurrentType, so it repeats until another method
                // changes the type.
                if (laughAnimation.CurrentPosition == laughAnimation.Length)
                {
                    laughAnimation.CurrentPosition = TimeSpan.FromTicks(0);                    
                }
            }
            else if (CurrentType == AnimationType.Wave)
            {
                TimeSpan time = gameTime.ElapsedGameTime;
                time = TimeSpan.FromTicks(time.Ticks);
                waveAnimation.Update(time, false);
                currentBoneTransforms = waveAnimation.BoneTransforms;
                // Wave also rewinds and repeats until the type is changed elsewhere.
                if (waveAnimation.CurrentPosition == waveAnimation.Length)
                {
                    waveAnimation.CurrentPosition = TimeSpan.FromTicks(0);
                }
            }
            else if (CurrentType == AnimationType.Celebrate1)
            {
                CelebrateAnimations[0].Update(gameTime.ElapsedGameTime, true);
                currentBoneTransforms = CelebrateAnimations[0].BoneTransforms;
                // Clearing the flag keeps the closing random-idle call from replacing an
                // end-of-game clip.
                EndOfAnimation = false;
            }
            else if (CurrentType == AnimationType.Celebrate2)
            {
                CelebrateAnimations[1].Update(gameTime.ElapsedGameTime, true);
                currentBoneTransforms = CelebrateAnimations[1].BoneTransforms;
                EndOfAnimation = false;
            }
            else if (CurrentType == AnimationType.Celebrate3)
            {
                CelebrateAnimations[2].Update(gameTime.ElapsedGameTime, true);
                currentBoneTransforms = CelebrateAnimations[2].BoneTransforms;
                EndOfAnimation = false;
            }
            else if (CurrentType == AnimationType.Commiserate1)
            {
                CommiserateAnimations[0].Update(gameTime.ElapsedGameTime, true);
                currentBoneTransforms = CommiserateAnimations[0].BoneTransforms;
                EndOfAnimation = false;
            }
            else if (CurrentType == AnimationType.Commiserate2)
            {
                CommiserateAnimations[1].Update(gameTime.ElapsedGameTime, true);
                currentBoneTransforms = CommiserateAnimations[1].BoneTransforms;
                EndOfAnimation = false;
            }
            else if (CurrentType == AnimationType.Commiserate3)
            {
                CommiserateAnimations[2].Update(gameTime.ElapsedGameTime, true);
                currentBoneTransforms = CommiserateAnimations[2].BoneTransforms;
                EndOfAnimation = false;
            }
            else
            {
                // Maps the type to a custom slot by its offset from Walk, the same mapping
                // PlayOtherAnimation uses in reverse.
                int customAnimationIndex = CurrentType - AnimationType.Walk;
                CustomAnimations[customAnimationIndex].Update(gameTime.ElapsedGameTime, false);
                currentBoneTransforms = CustomAnimations[customAnimationIndex].BoneTransforms;
                if (CustomAnimations[customAnimationIndex].CurrentPosition == CustomAnimations[customAnimationIndex].Length)
                {
                    EndOfAnimation = true;
                }
            }
            if (EndOfAnimation == true)
            {
                EndOfAnimation = false;
                PlayRandomIdle();
            }
        }

        /// <summary>
        /// Renders the pose stored by the last Update, using the world, view and projection already
        /// on the renderer.
        /// </summary>
        public void Draw(GameTime gameTime, bool useAnimationBlending)
        {
            if (currentBoneTransforms != null)
            {
                Renderer.Draw(currentBoneTransforms, customExpression);
            }
        }

        /// <summary>
        /// Picks Idle1, Idle2, Idle3 or Idle4. The chosen clip is rewound so it starts from its
        /// first frame.
        /// </summary>
        public void PlayRandomIdle()
        {
            CurrentType = ((AnimationType)random.Next((int)AnimationType.Idle4 + 1));
            IdleAnimations[(int)CurrentType].CurrentPosition = TimeSpan.Zero;
        }

        /// <summary>
        /// Checks the index against CustomAnimations, rewinds that slot and sets CurrentType to
        /// Walk plus the index; for example, 1 becomes Run.
        /// </summary>
        private void PlayOtherAnimation(int animationIndex)
        {
            if (animationIndex < 0 || animationIndex >= CustomAnimations.Length)
            {
                throw new ArgumentOutOfRangeException("animationIndex");
            }
            CustomAnimations[animationIndex].CurrentPosition = TimeSpan.Zero;
            CurrentType = (AnimationType)(animationIndex + ((int)AnimationType.Walk));
        }

        /// <summary>
        /// Returns a new clip rather than assigning it, so the caller must store the result, for
        /// example into IdleAnimations.
        /// </summary>
        public AvatarAnimation SetWaitingAnimation()
        {
            AvatarAnimation animation;
            switch (random.Next(MAXWAITINGANIMATIONS))
            {
                case 0:
                    animation = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleCheckNails);
                    break;
                case 1:
                    animation = new AvatarAnimation(AvatarAnimationPreset.MaleIdleCheckHand);
                    break;
                case 2:
                    animation = new AvatarAnimation(AvatarAnimationPreset.MaleIdleLookAround);
                    break;
                case 3:
                    animation = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleLookAround);
                    break;
                case 4:
                    animation = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleShiftWeight);
                    break;
                case 5:
                    animation = new AvatarAnimation(AvatarAnimationPreset.MaleIdleShiftWeight);
                    break;
                default:
                    animation = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleCheckNails);
                    break;
            }
            return animation;
        }

        /// <summary>
        /// Picks one of eight standing presets uniformly, returning a fresh AvatarAnimation on each
        /// call.
        /// </summary>
        public AvatarAnimation SetJusChillinAnimation()
        {
            AvatarAnimation animation;
            switch (random.Next(MAXJUSCHILLINANIMATIONS))
            {
                case 0:
                    animation = new AvatarAnimation(AvatarAnimationPreset.Stand0);
                    break;
                case 1:
                    animation = new AvatarAnimation(AvatarAnimationPreset.Stand1);
                    break;
                case 2:
                    animation = new AvatarAnimation(AvatarAnimationPreset.Stand2);
                    break;
                case 3:
                    animation = new AvatarAnimation(AvatarAnimationPreset.Stand3);
                    break;                    
                case 4:
                    animation = new AvatarAnimation(AvatarAnimationPreset.Stand4);
                    break;
                case 5:
                    animation = new AvatarAnimation(AvatarAnimationPreset.Stand5);
                    break;
                case 6:
                    animation = new AvatarAnimation(AvatarAnimationPreset.Stand6);
                    break;
                case 7:
                    animation = new AvatarAnimation(AvatarAnimationPreset.Stand7);
                    break;                    
                default:
                    animation = new AvatarAnimation(AvatarAnimationPreset.Stand0);
                    break;
            }
            return animation;
        }

        /// <summary>
        /// Builds a fresh celebratory clip each call, independent of the fixed CelebrateAnimations
        /// used by Update.
        /// </summary>
        public AvatarAnimation SetHappyAnimation()
        {
            AvatarAnimation animation;
            switch (random.Next(MAXHAPPYANIMATIONS))
            {
                case 0:
                    animation = new AvatarAnimation(AvatarAnimationPreset.Celebrate);
                    break;
                case 1:
                    animation = new AvatarAnimation(AvatarAnimationPreset.Clap);
                    break;
                case 2:
                    animation = new AvatarAnimation(AvatarAnimationPreset.MaleLaugh);
                    break;
                case 3:
                    animation = new AvatarAnimation(AvatarAnimationPreset.FemaleLaugh);
                    break;
                default:
                    animation = new AvatarAnimation(AvatarAnimationPreset.Celebrate);
                    break;
            }

            return animation;            
        }

        /// <summary>
        /// Builds a fresh angry or crying clip each call, independent of the fixed
        /// CommiserateAnimations used by Update.
        /// </summary>
        public AvatarAnimation SetSadAnimation()
        {
            AvatarAnimation animation;
            switch (random.Next(MAXSADANIMATIONS))
            {
                case 0:
                    animation = new AvatarAnimation(AvatarAnimationPreset.MaleAngry);
                    break;
                case 1:
                    animation = new AvatarAnimation(AvatarAnimationPreset.FemaleAngry);
                    break;
                case 2:
                    animation = new AvatarAnimation(AvatarAnimationPreset.MaleCry);
                    break;
                case 3:
                    animation = new AvatarAnimation(AvatarAnimationPreset.FemaleCry);
                    break;                    
                default:
                    animation = new AvatarAnimation(AvatarAnimationPreset.MaleAngry);
                    break;
            }

            return animation;
        }

        /// <summary>
        /// Called by every constructor, so the end-of-game branches in Update always find these six
        /// slots filled.
        /// </summary>
        private void SetupEndAnimations()
        {
            CelebrateAnimations[0] = new AvatarAnimation(AvatarAnimationPreset.Celebrate);
            CelebrateAnimations[1] = new AvatarAnimation(AvatarAnimationPreset.Clap);
            CelebrateAnimations[2] = new AvatarAnimation(AvatarAnimationPreset.MaleLaugh);

            CommiserateAnimations[0] = new AvatarAnimation(AvatarAnimationPreset.MaleAngry);
            CommiserateAnimations[1] = new AvatarAnimation(AvatarAnimationPreset.MaleCry);
            CommiserateAnimations[2] = new AvatarAnimation(AvatarAnimationPreset.MaleConfused);
        }
    }
}
