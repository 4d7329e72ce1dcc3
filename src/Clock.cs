/*
 * Draws a clock face with a hand and drop shadow that sweep one full turn per minute while
 * running, counting down from a chosen number of seconds. The hand angle is the only moving state:
 * construction, ChangeStartTimer and Reset set it from the start time, and Update lowers it only
 * while IsRunning is true, so Reset does not stop a running clock.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AvatarCashDash
{
    public class Clock
    {
        private const float DEGREECHANGE = 6; //360/60th of a min
        private const float DEGREEOFFSET = 180;

        Texture2D face;
        Texture2D hand;
        Texture2D shadow;
        Vector2 faceOrigin;
        Vector2 handOrigin;
        Vector2 shadowOrigin;
        Vector2 position;
        Vector2 SHADOWOFFSET = new Vector2(2, 0);
        float handRotation;
        float startTimer;
        public bool IsRunning;

        public float HandRotation
        {
            get { return handRotation; }
            set { handRotation = value;}
        }


        public Clock(Texture2D face, Texture2D hand, Texture2D shadow, Vector2 position, float startTimer)
        {
            this.face = face;
            this.hand = hand;
            this.shadow = shadow;
            this.position = position;
            this.startTimer = startTimer;

            SetCorrectStartAngle();
            faceOrigin = new Vector2(face.Width / 2, face.Height / 2);
            // The hand and shadow pivot on their horizontal centre at a point a tenth of their
            // width down from the top, so they spin about one end rather than their middle.
            handOrigin = new Vector2(hand.Width / 2, hand.Width*0.1f);
            shadowOrigin = new Vector2(shadow.Width / 2, shadow.Width * 0.1f);
        }

        public void Update(GameTime gameTime)
        {
            if (IsRunning)
            {
                float deltaSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Counts down at 6 degrees per second, one full turn every 60 seconds; Draw gives
                // the shadow the same angle, so it follows the hand.
                handRotation -= MathHelper.ToRadians(DEGREECHANGE * deltaSeconds);
            }
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(face, position, null, Color.White, 0f, faceOrigin, 1f, SpriteEffects.None, 0f);
            spriteBatch.Draw(shadow, position+SHADOWOFFSET, null, Color.White, handRotation, shadowOrigin, 1f, SpriteEffects.None, 0f);
            spriteBatch.Draw(hand, position, null, Color.White, handRotation, handOrigin, 1f, SpriteEffects.None, 0f);
        }
        private void SetCorrectStartAngle()
        {
            // Example: a start time of 30 gives 6*30+180 = 360 degrees; after 30 running seconds
            // Update has brought it to 180, the angle for no time left.
            handRotation = MathHelper.ToRadians(DEGREECHANGE*startTimer + DEGREEOFFSET);
        }
        public void ChangeStartTimer(float newTime)
        {
            startTimer = newTime;
            SetCorrectStartAngle();
        }
        public void Reset()
        {
            SetCorrectStartAngle();
        }
        public void Start()
        {
            IsRunning = true;
        }
        public void Stop()
        {
            IsRunning = false;
        }
    }
}
