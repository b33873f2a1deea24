/*
 * Shows a splash movie with its music after a three-second delay on a black screen, then moves to
 * the title screen when the movie ends or a player skips. Enter creates the movie and the music
 * cue, and Update counts down the delay and starts both once. Update also polls four gamepads and
 * the keyboard for a skip. Exit stops whatever is still playing and changes screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace taldemex
{
    class IntroScreen : Screen
    {
        // control
        List<PlayerIndex> indexes;
        /// <summary>
        /// Holds one stored state per gamepad, in the same order as indexes, so a release can be
        /// found by comparing this frame with the last.
        /// </summary>
        List<GamePadState> previousRoundStates;

        KeyboardState lastRoundKeyboardState;


        MovieManager movie;

        /// <summary>
        /// Seconds left before the movie starts. It only counts down while it is non-negative, so
        /// it settles just below zero.
        /// </summary>
        float introTimer = 3;
        bool startedIntro;

        Cue introMusic;

        public IntroScreen(GameManager game) : base(game)
        {
            indexes = new List<PlayerIndex>(); indexes.Add(PlayerIndex.One);
            indexes.Add(PlayerIndex.Two);
            indexes.Add(PlayerIndex.Three);
            indexes.Add(PlayerIndex.Four);
            previousRoundStates = new List<GamePadState>();
            previousRoundStates.Add(GamePad.GetState(PlayerIndex.One));
            previousRoundStates.Add(GamePad.GetState(PlayerIndex.Two));
            previousRoundStates.Add(GamePad.GetState(PlayerIndex.Three));
            previousRoundStates.Add(GamePad.GetState(PlayerIndex.Four));
        }


        public override void Enter()
        {
            movie = new MovieManager(game);

            introMusic = game.audioManager.GetCue("CYRIMEX_Splash");
        }

        public void Exit()
        {
            if (movie.IsPlaying)
            {
                movie.Stop();
            }
            if (introMusic != null && introMusic.IsPlaying)
            {
                introMusic.Stop(AudioStopOptions.AsAuthored);
            }
            game.ChangeScreen(Screens.Title);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);



            if (introTimer >= 0)
            {
                introTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            // startedIntro makes the start happen once. At 60 fps the timer crosses zero after
            // about 180 updates, and every later update would otherwise restart the movie and the
            // music.
            if (introTimer <= 0 && !startedIntro)
            {
                startedIntro = true;
                movie.Start();

                introMusic.Play();
            }

            // Checked only after the start, so the movie not yet playing during the delay does not
            // end the screen early.
            if (introTimer <= 0 && startedIntro && !movie.IsPlaying)
            {
                Exit();
            }

            movie.Update(gameTime);

            for (int i = 0; i <= indexes.Count - 1; i++)
            {
                var state = GamePad.GetState(indexes[i]);
                var lastRoundState = previousRoundStates[i];
                // A skip fires on release, when the button was down last frame and is up now, and
                // any of the four pads can trigger it.
                if ((lastRoundState.IsButtonDown(Buttons.A) && state.IsButtonUp(Buttons.A)) || (previousRoundStates[i].IsButtonDown(Buttons.Start) && state.IsButtonUp(Buttons.Start)))
                {
                    Exit();
                }
                previousRoundStates[i] = state;
            }


            var keyState = Keyboard.GetState();
            if ((keyState.IsKeyUp(Keys.Enter) && lastRoundKeyboardState.IsKeyDown(Keys.Enter)) || (keyState.IsKeyUp(Keys.Space) && lastRoundKeyboardState.IsKeyDown(Keys.Space)))
            {
                Exit();
            }

            lastRoundKeyboardState = keyState;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();

            base.Draw(spriteBatch);
            
            // SpriteBatch defers drawing until End in its default mode, so clearing here still
            // leaves sprites that base.Draw queued through this batch visible.
            game.GraphicsDevice.Clear(Color.Black);

            movie.Draw(spriteBatch);

            spriteBatch.End();
        }
    }
}
