/*
 * Runs the title screen as a small state machine that waits for a confirm press, then for a
 * storage device, then asks for confirmation if saving is off, and finally goes to the main menu.
 * Start records which gamepad confirmed, and GettingDevice polls until a device is present.
 * ConfirmingDeviceCancel shows a Guide message box and reads its answer in a later update, and
 * Finished changes screen. RestartTitleScreen returns to Start and clears the save settings, and
 * Leave loads the save before leaving.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

using System;
using System.Collections.Generic;

namespace taldemex
{
    class TitleScreen : Screen
    {
        Sprite background;
        Sprite foreground;

        // control help from tween timer
        List<PlayerIndex> indexes;
        List<GamePadState> previousRoundStates;

        // timer help
        KeyboardState lastRoundKeyboardState;

        enum TitleScreenState { Start, GettingDevice, ConfirmingDeviceCancel, Finished }
        TitleScreenState titleScreenState;

        /// <summary>
        /// ShowedCancelPopup stops the message box from opening again on each update while it
        /// waits, and CancelPopupResult is the handle polled for its answer.
        /// </summary>
        private bool ShowedCancelPopup;
        IAsyncResult CancelPopupResult;

        /// <summary>
        /// Set once and never cleared here, so coming back to the title does not restart the title
        /// music.
        /// </summary>
        bool MusicPlaying;

        public TitleScreen(GameManager game) : base(game)
        {
            // load that title screen
            background = new Sprite(game.Content.Load<Texture2D>("UI/Title_Screen_Back"), new Vector2(0, 0));
            foreground = new Sprite(game.Content.Load<Texture2D>("UI/Title_Screen_Front"), new Vector2(0, 0));


            // control help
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

        public override void Leave()
        {
            game.LoadSave();

            base.Leave();
        }

        public override void Enter()
        {
            // A screen that reached Finished is reset on re-entry, so a second visit starts again
            // at Start. player was already taken on the first visit.
            if (titleScreenState != TitleScreenState.Finished)
            {
                player = game.player;

                if (!MusicPlaying)
                {
                    MusicPlaying = true;
                    game.PlayBGM("Main_Title");
                }
            }
            else
            {
                RestartTitleScreen();
            }

            game.GemManager.RestartTimer();

        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);



            switch (titleScreenState)
            {
                case TitleScreenState.Start:
                    // Loop through all possible gamepad indexes (i.e. our potential players) if not in game
                    for (int i = 0; i <= indexes.Count - 1; i++)
                    {
                        var state = GamePad.GetState(indexes[i]);
                        var lastRoundState = previousRoundStates[i];
                        // if button down this round
                        if (lastRoundState.IsButtonDown(Buttons.A) && state.IsButtonUp(Buttons.A)
                            || previousRoundStates[i].IsButtonDown(Buttons.Start) && state.IsButtonUp(Buttons.Start))
                        {


                            player.SetIndex(indexes[i]);
                            titleScreenState = TitleScreenState.GettingDevice;
                        }
                        previousRoundStates[i] = state;
                    }


                    var keyState = Keyboard.GetState();
                    // Keyboard confirm moves on without calling SetIndex, so the player keeps the
                    // index it already had.
                    if ((keyState.IsKeyUp(Keys.Enter) && lastRoundKeyboardState.IsKeyDown(Keys.Enter)) || (keyState.IsKeyUp(Keys.Space) && lastRoundKeyboardState.IsKeyDown(Keys.Space)))
                    {
                        titleScreenState = TitleScreenState.GettingDevice;
                    }

                    lastRoundKeyboardState = keyState;

                    break;
                case TitleScreenState.GettingDevice:

                    // Polled on every update, calling UpdateStorageDevice again until a device is
                    // present.
                    if (game.HasStorageDevice())
                    {
                        if (game.SavingEnabled)
                        {
                            titleScreenState = TitleScreenState.Finished;
                        }
                        else
                        {
                            titleScreenState = TitleScreenState.ConfirmingDeviceCancel;
                        }
                    }
                    else
                    {
                        // handled by game1
                        game.UpdateStorageDevice();
                    }

                    break;

                case TitleScreenState.ConfirmingDeviceCancel:

                    // The box opens only when no Guide is already showing. The call is
                    // asynchronous, so its answer is collected in a later update.
                    if (!ShowedCancelPopup && !Guide.IsVisible)
                    {
                        ShowedCancelPopup = true;
                        CancelPopupResult = Guide.BeginShowMessageBox(
                            "No storage device selected.",
                            "Are you sure you want to continue without saving?",
                            new[] { "Yes", "No" },
                            0,
                            MessageBoxIcon.Alert,
                            null,
                            null);

                    }
                    if (ShowedCancelPopup && CancelPopupResult.IsCompleted)
                    {
                        int? returnButton = Guide.EndShowMessageBox(CancelPopupResult);
                        // Button 0 is Yes. No, or a null result from a dismissed box, sends the
                        // player back to Start with the save settings cleared.
                        if (returnButton.HasValue && returnButton.Value == 0)
                        {
                            titleScreenState = TitleScreenState.Finished;
                        }
                        else
                        {
                            RestartTitleScreen();
                        }
                    }

                    break;
                // Finished stays set while GoToMainMenu changes screen, and Enter checks it to
                // know a restart is needed.
                case TitleScreenState.Finished:
                    GoToMainMenu();
                    break;
                default:
                    break;
            }
            
        }

        private void RestartTitleScreen()
        {
            // Clearing the handle and the flag lets the next pass through ConfirmingDeviceCancel
            // open a fresh box.
            CancelPopupResult = null;
            titleScreenState = TitleScreenState.Start;
            ShowedCancelPopup = false;
            game.ClearSaveSettings();
        }

        private void GoToMainMenu()
        {
            game.ChangeScreen(Screens.Main);
            game.PlayCue("UI_Choose");
            

        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();

            base.Draw(spriteBatch);

            game.GraphicsDevice.Clear(Color.ForestGreen);

            background.Draw(spriteBatch);
            game.DrawGems(spriteBatch);

            foreground.Draw(spriteBatch);

            spriteBatch.End();
        }
    }
}
