using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace taldemex
{
    /// <summary>
    /// Asks in a Guide message box whether to quit the game, while the main menu stays drawn
    /// behind it.
    /// </summary>
    class QuitConfirmation : Screen
    {
        IAsyncResult result;
        bool ShownMessage;

        public QuitConfirmation(GameManager game) : base(game)
        {

        }

        public override void Enter()
        {
            // Resetting here makes the box show again each time the screen is entered.
            ShownMessage = false;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (!ShownMessage && !Guide.IsVisible)
            {
                ShownMessage = true;
                result = Guide.BeginShowMessageBox("Quit Game?", "Are you sure you want to quit?", new List<string>() { "Quit", "Cancel" }, 0,
                    MessageBoxIcon.Alert, null, null);
            }

            if (ShownMessage && result.IsCompleted)
            {
                var choice = Guide.EndShowMessageBox(result);

                // Choice 0 is Quit; Game1 exits once the Guide has closed. Cancel or closing the
                // box returns to the main menu.
                if (choice == 0)
                    game.WantsToQuit = true;
                else
                    game.ChangeScreen(Screens.Main);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            game.ScreenDict[Screens.Main].Draw(spriteBatch);
        }
    }
}
