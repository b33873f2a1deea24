using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace taldemex
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        GameManager gameManager;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            //Adds the Gamer Services component
            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));

            this.IsMouseVisible = false;
            // The back buffer takes its size from the shared constants, which screen coordinates
            // elsewhere rely on.
            graphics.PreferredBackBufferWidth = CONSTANTS.SCREEN_WIDTH;
            graphics.PreferredBackBufferHeight = CONSTANTS.SCREEN_HEIGHT;
            graphics.IsFullScreen = false;

        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            gameManager = new GameManager(GraphicsDevice,this.Content);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Any media player playback is paused on every update.
            if (MediaPlayer.State == MediaState.Playing)
            {
                MediaPlayer.Pause();
            }
            // Exit waits until the Guide overlay is closed.
            if (gameManager.WantsToQuit && (!Guide.IsVisible)) //can only quit while the guide is not visible
            {
                this.Exit();
            }
            // On the first update after focus is lost, the manager is told once; while it stays
            // inactive it gets no further updates.
            if ((!IsActive) && (gameManager.IsActive)) //if the game just lost focus
            {
                gameManager.BecomeInactive();
            }
            if (gameManager.IsActive)
            {
                gameManager.Update(gameTime);
            }
            else if (IsActive) //if the game just gained focus
            {
                // Focus regained: the manager is reactivated now and resumes updating from the
                // next frame.
                gameManager.BecomeActive();
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // This clear is the fallback background; screens may clear again with their own color,
            // as ZoneSelect does.
            GraphicsDevice.Clear(Color.SaddleBrown);
            gameManager.Draw(spriteBatch);

            base.Draw(gameTime);
        }
    }
}
