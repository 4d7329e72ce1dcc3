using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AvatarCashDash
{
    public class AvatarQuizGame : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;

        //main machine screen management
        ScreenManager screenManager;

        enum SessionProperty
        {
            GameMode,

            //SP only
            SkillLevel,

            //LIVE only
            ScoreToWin,
        }

        enum GameMode
        {
            Practice,
            Timed,
            CaptureTheFlag,
            //LIVE only
            Normal
        }

        enum SkillLevel
        {
            Beginner,
            Intermediate,
            Advanced,
            //LIVE only
            Normal
        }

        public float AspectRatio;


        public AvatarQuizGame()
        {
            Content.RootDirectory = "Content";

            graphics = new GraphicsDeviceManager(this);

            //add gamer services component to the machine
            Components.Add(new GamerServicesComponent(this));

            Components.Add(new MessageDisplayComponent(this));

            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            graphics.PreferMultiSampling = true;
            // MonoGame asks for 32 samples, more than most devices have; the Xbox 360 used 4.
            graphics.PreparingDeviceSettings += graphics_PreparingDeviceSettings;

            graphics.ApplyChanges();

            //create our Screen Manager, add it to the game's components,  and add the first screen
            screenManager = new ScreenManager(this);
            Components.Add(screenManager);
            screenManager.AddScreen(new BackgroundScreen(), null);
            screenManager.AddScreen(new SplashScreen(), null);

            screenManager.Graphics = graphics;
        }

        internal static void graphics_PreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 4;
        }

        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
    }

    internal static class Program
    {
        static void Main()
        {
            try
            {
                using (AvatarQuizGame game = new AvatarQuizGame())
                {
                    game.Run();
                }
            }
            catch (Exception exception)
            {
                // MonoGame queues a disposed game's GL context for deletion in the next game's run loop, after SDL has
                // restarted, which crashes; drop it now while SDL is shut down (SDL then ignores the deletion).
                typeof(GraphicsDevice).GetMethod("DisposeContexts", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
                using (ExceptionHandler handler = new ExceptionHandler(exception))
                {
                    handler.Run();
                }
            }
        }
    }
}
