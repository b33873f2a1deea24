/*
 * Asks the player to confirm leaving a zone, with a warning that progress will not be saved. Quit
 * goes to zone select and restarts the title music. Any other outcome returns to the pause screen.
 * Update opens the box once the guide is free, then polls its async result each frame. Draw keeps
 * the pause screen visible underneath.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace taldemex
{
    class LeaveConfirmation : Screen
    {
        IAsyncResult result;
        bool ShownMessage;

        public LeaveConfirmation(GameManager game) : base(game)
        {
            
        }

        public override void Enter()
        {
            ShownMessage=false;
        }

        public override void Update(GameTime gameTime)
        {
 	        base.Update(gameTime);

            if (!ShownMessage && !Guide.IsVisible)
            {
                ShownMessage = true;
                // The 0 argument makes Quit, button 0, the focused choice.
                result = Guide.BeginShowMessageBox("Quit Zone?", "If you quit, your progress will not be saved.", new List<string>(){"Quit", "Cancel"},0,
                    MessageBoxIcon.Alert, null, null);
            }

            if (ShownMessage && result.IsCompleted)
            {
                var choice = Guide.EndShowMessageBox(result);

                // EndShowMessageBox gives a nullable index that is null when the box is dismissed
                // without a button, so that case falls to the else branch and goes back to pause.
                if (choice == 0)    
                {
                    game.ChangeScreen(Screens.ZoneSelect);
                    game.StopBGM();
                    game.PlayBGM("Main_Title");
                }
                else
                    game.ChangeScreen(Screens.Pause);
            }
            
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
 	 
            // Only the pause screen is drawn; the message box is rendered by the guide.
            game.ScreenDict[Screens.Pause].Draw(spriteBatch);
        }
    }
}
