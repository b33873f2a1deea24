/*
 * Shows the main menu: each Enter rebuilds four buttons and a parallel list of the screens they
 * open, matched by index, and highlights the first. Update handles input in a fixed order: Action2
 * goes back to the title and ends the frame; a held Action1 shows the press and sets Clicking; a
 * pressed Action1 opens the highlighted button's screen. ChangeButton moves the highlight up or
 * down and is ignored while Clicking is set. Enter must run before Update, ChangeButton or Draw,
 * because it sets player and builds the lists they read.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace taldemex
{
    /// <summary>
    /// Menu with Play, Options, Credits and Quit buttons, listed top to bottom; backing out returns
    /// to the title screen.
    /// </summary>
    class MainMenuScreen : Screen
    {
        Sprite background, foreground;

        List<Button> buttons;
        /// <summary>
        /// The screen each button opens, in the order of buttons.
        /// </summary>
        List<Screens> targets;
        int currentButtonNumber;
        /// <summary>
        /// Reads the list at currentButtonNumber, so it is valid only once Enter has filled
        /// buttons.
        /// </summary>
        Button currentButton { get { return buttons[currentButtonNumber]; } }

        public MainMenuScreen(GameManager game)
            : base(game)
        {
            this.background = new Sprite(game.Content.Load<Texture2D>("UI/MainMenu_Back"), new Vector2(0, 0));
            this.foreground = new Sprite(game.Content.Load<Texture2D>("UI/MainMenu_Front"), new Vector2(0, 0));
        }

        public override void Enter()
        {
            this.player = game.player;

            // The buttons are rebuilt on each entry, so the highlight always starts on Play.
            this.buttons = new List<Button>();
            this.targets = new List<Screens>();

            buttons.Add(new Button(game, new Vector2(520, 275), "Play"));
            targets.Add(Screens.ZoneSelect);
            buttons.Add(new Button(game, new Vector2(520, 363), "Options"));
            targets.Add(Screens.Options);
            buttons.Add(new Button(game, new Vector2(520, 451), "Credits"));
            targets.Add(Screens.Credits);
            buttons.Add(new Button(game, new Vector2(520, 539), "Quit"));
            targets.Add(Screens.QuitConfirmation);

            currentButtonNumber = 0;
            currentButton.Highlight();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Checked first and followed by a return, so a cancel in the same frame as Action1
            // wins and no target screen opens.
            if (player.PressedAction2)
            {
                game.ChangeScreen(Screens.Title);
                game.PlayCue("UI_Cancel");
                return;
            }

            if (player.IsPressingAction1)
            {
                // Setting Clicking freezes the highlight in ChangeButton, so the screen that opens
                // is the one shown as pressed.
                Clicking = true;
                currentButton.StartClicking();
            }
            if (player.PressedAction1)
            {
                // The index is shared with targets; for example, with the highlight on index 3,
                // Quit, this opens QuitConfirmation.
                game.ChangeScreen(targets[currentButtonNumber]);
                game.PlayCue("UI_Choose");
            }
        }

        public override void ChangeButton(int xDirection, int yDirection)
        {
            if (!Clicking)
            {
                // Kept to compare after the move, so the select cue plays only when the highlight
                // really changed, not when Up on Play is clamped at index 0.
                var origButton = currentButton;
                currentButton.UnHighlight();
                if (yDirection < 0)
                {
                    currentButtonNumber--;
                    if (currentButtonNumber < 0)
                        currentButtonNumber = 0;
                }
                if (yDirection > 0)
                {
                    currentButtonNumber++;
                    if (currentButtonNumber > buttons.Count - 1)
                        currentButtonNumber = buttons.Count - 1;
                }
                currentButton.Highlight();
                if (origButton != currentButton)
                {
                    game.PlayCue("UI_Select");
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            base.Draw(spriteBatch);
            game.GraphicsDevice.Clear(Color.ForestGreen);

            background.Draw(spriteBatch);
            // Gems go between the background and the buttons, and the foreground is drawn over all
            // of them.
            game.DrawGems(spriteBatch);

            foreach (var button in buttons)
            {
                button.Draw(spriteBatch);
            }

            foreground.Draw(spriteBatch);

            spriteBatch.End();
        }
    }
}
