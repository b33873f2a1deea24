/*
 * Plays one intro video full screen and reports whether it is still running. The state goes from
 * Loading to Playing when Start is called, and to Finished when Update sees the XNA VideoPlayer
 * stopped while still marked Playing. Draw stretches the current video frame over the whole
 * screen, only in the Playing state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;


namespace taldemex
{
    class MovieManager
    {
        GameManager game;
        PlayerState state;
        VideoPlayer player = new VideoPlayer();
        Video video;
        Rectangle screen = new Rectangle(0, 0, CONSTANTS.SCREEN_WIDTH, CONSTANTS.SCREEN_HEIGHT);
        public bool IsPlaying
        {
            get { return state == PlayerState.Playing; } 
        }

        enum PlayerState
        {
            Loading,
            Playing,
            Finished
        }
        public MovieManager(GameManager game)
        {
            this.game = game;
            video = game.Content.Load<Video>("UI/CyriMex_Logo_WithMusic");
            state = PlayerState.Loading;
        }

        public void Start()
        {
            player.Play(video);
            state = PlayerState.Playing;
        }

        public void Update(GameTime gameTime)
        {
            // Stop only halts the player, so the Finished state is reached here on the next
            // Update.
            if (player.State == MediaState.Stopped && state == PlayerState.Playing)
            {
                state = PlayerState.Finished;
                System.Console.WriteLine("Stopping!");
            }
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            if (state == PlayerState.Playing)
            {
                Texture2D tex = player.GetTexture();
                // GetTexture may have no frame yet, and then nothing is drawn.
                if (tex != null)
                    spriteBatch.Draw(tex, screen, Color.White);
            }
        }

        internal void Stop()
        {
            player.Stop();
        }
    }
}
