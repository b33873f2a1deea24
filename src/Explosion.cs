using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace taldemex
{
    /// <summary>
    /// A bomb going off: every breakable block in the bomb's cell and the eight around it breaks,
    /// whatever the creature's rank, then the blast plays once with a white flash over the screen.
    /// </summary>
    class Explosion
    {
        Sprite sprite;
        Animation animation;
        Texture2D flash;
        Cue cue;

        public bool Active = true;

        /// <summary>
        /// The flash fades out over this many seconds, about as long as the blast animation.
        /// </summary>
        float flashTime = .4f;
        float flashTimer;

        /// <summary>
        /// The position is the bomb's cell top-left, in screen pixels.
        /// </summary>
        public Explosion(GameManager game, Vector2 position)
        {
            Vector2 center = position + new Vector2(CONSTANTS.BLOCK_SIZE / 2);

            // The highest rank and damage there is, so any breakable block breaks; score and
            // BlocksBroken count as for a punch, and a bomb in range starts its own countdown.
            foreach (Block block in game.CurrentLevel.GetBlocks(center, 1))
            {
                block.TakeDamage(game, game.creature, int.MaxValue, int.MaxValue);
            }

            sprite = new Sprite(game.Content.Load<Texture2D>("Tiles/Explosion"), position);
            sprite.SetNumberOfHorizontalFrames(4);
            sprite.Position = center - new Vector2(sprite.Width / 2, sprite.Height / 2);
            sprite.LayerDepth = 1;

            // Four frames, 0.1 s each, played once.
            animation = new Animation(new int[] { 1, 2, 3, 4 }, .1f, false);

            flash = game.Content.Load<Texture2D>("Tiles/winFade");
            flashTimer = flashTime;

            cue = game.audioManager.GetCue("Explosion");
            cue.Play();
        }

        public void Update(GameTime gameTime)
        {
            if (Active)
            {
                animation.Update(gameTime);
                sprite.SetFrame(animation.frames[animation.CurrentFrame]);

                flashTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (flashTimer < 0)
                {
                    flashTimer = 0;
                }

                if (animation.Finished)
                {
                    Active = false;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (Active)
            {
                sprite.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// The flash covers the whole screen, half opaque at first and gone when flashTime is up.
        /// </summary>
        public void DrawUI(SpriteBatch spriteBatch)
        {
            if (Active)
            {
                spriteBatch.Draw(flash, new Rectangle(0, 0, CONSTANTS.SCREEN_WIDTH, CONSTANTS.SCREEN_HEIGHT), Color.White * (.5f * flashTimer / flashTime));
            }
        }

        internal void Move(Vector2 direction)
        {
            sprite.Position += direction;
        }

        internal void PauseExplosionSound()
        {
            if (cue.IsPlaying)
            {
                cue.Pause();
            }
        }

        internal void ResumeExplosionSound()
        {
            if (cue.IsPaused)
            {
                cue.Resume();
            }
        }

        /// <summary>
        /// Drops references, so the explosion must not be updated or drawn afterwards.
        /// </summary>
        internal void Unload()
        {
            animation = null;
        }
    }
}
