/*
 * Pause menu with three stacked buttons: Resume, Options and Quit To Menu. Enter rebuilds the
 * buttons and highlights the first. ChangeButton moves the highlight up or down, Update handles
 * cancel and confirm input, and Draw layers a backdrop, the buttons and a front image.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace taldemex
{
    class PauseScreen : Screen
    {        
        Sprite background, foreground;

        List<Button> buttons;
        int currentButtonNumber;
        Button currentButton { get { return buttons[currentButtonNumber]; } }

        public PauseScreen(GameManager game)
            : base(game)
        {
            this.background = new Sprite(game.Content.Load<Texture2D>("UI/Pause_Back"), new Vector2(0,0));
            this.foreground = new Sprite(game.Content.Load<Texture2D>("UI/Pause_Front"), new Vector2(0, 0));
            
        }
        public override void Enter()
        {
            // player is taken again on each Enter, so input always comes from game.player as it is
            // at that moment.
            this.player = game.player;

            // A new list is built on each entry, so the selection always starts back on Resume.
            this.buttons = new List<Button>();

            buttons.Add(new Button(game, new Vector2(520, 275), "Resume"));
            buttons.Add(new Button(game, new Vector2(520, 363), "Options"));
            buttons.Add(new Button(game, new Vector2(520, 485), "Quit To Menu"));

            currentButtonNumber = 0;
            currentButton.Highlight();
        }
        
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The second action button acts as cancel and resumes play straight away.
            if (player.PressedAction2)
            {
                game.ResumeGameplay();
                game.PlayCue("UI_Cancel");
            }

            // Holding the first action shows the pressed frame and sets Clicking, which keeps
            // ChangeButton from moving the highlight meanwhile.
            if(player.IsPressingAction1)
            {
                Clicking = true;
                currentButton.StartClicking();
            }
            if(player.PressedAction1)
            {
                // Separate ifs compare references, so only the branch for the highlighted button
                // runs.
                if (currentButton == buttons[0])
                {
                    game.ResumeGameplay();
                    game.PlayCue("UI_Select");
                }
                if (currentButton == buttons[1])
                {
                    game.ChangeScreen(Screens.PauseOptions);
                    game.PlayCue("UI_Select");
                }
                if (currentButton == buttons[2])
                {
                    game.ChangeScreen(Screens.LeaveConfirmation);
                    game.PlayCue("UI_Select");
                }
            }
            
        }
        /// <summary>
        /// The index is clamped and does not wrap: with Quit To Menu highlighted, moving down stays
        /// on index 2 and no cue plays. Only yDirection is read.
        /// </summary>
        public override void ChangeButton(int xDirection, int yDirection)
        {
            if (!Clicking)
            {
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
                        currentButtonNumber = buttons.Count-1;
                }
                currentButton.Highlight();
                // The cue plays only when the index actually changed.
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
            // Sprites queued in this batch are drawn only at End, so they appear on top of this
            // clear.
            game.GraphicsDevice.Clear(Color.ForestGreen);

            background.Draw(spriteBatch);

            foreach (var button in buttons)
            {
                button.Draw(spriteBatch);
            }

            // The front image is drawn after the buttons, so it covers them wherever they overlap.
            foreground.Draw(spriteBatch);
            
            spriteBatch.End();
        }
    }
}
