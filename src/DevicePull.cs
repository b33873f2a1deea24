/*
 * Shows an alert once the active storage device is gone, then sends the game to the title screen
 * with saving turned off. Enter clears the flag so each visit can show the box again. Update waits
 * for the guide to be hidden, opens the box once, and polls its async result every frame, while
 * Draw renders the title screen behind it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace taldemex
{
    class DevicePull : Screen
    {
        IAsyncResult result;
        bool ShownMessage;
        public DevicePull(GameManager game)
            : base(game)
        {
        }

        public override void Enter()
        {
            ShownMessage = false;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (!ShownMessage && !Guide.IsVisible)
            {
                // Blocks for up to 3000 ms while another guide window is up; the second IsVisible
                // check keeps the box from opening if that wait ran out with the guide still
                // shown.
                game.GuideSafetyWait(3000);
                if(!Guide.IsVisible)
                {
                    ShownMessage = true;
                    result = Guide.BeginShowMessageBox("Storage Device Removed", "The active storage is no longer available. " +
                    "Returning to the title screen.", new List<string>() { "OK" }, 0, MessageBoxIcon.Alert, null, null);
                }                
            }

            // result is assigned only where ShownMessage becomes true, so it is set by the time
            // this poll runs.
            if (ShownMessage && result.IsCompleted)
            {
                var choice = Guide.EndShowMessageBox(result);
                game.ChangeScreen(Screens.Title);
                game.SavingEnabled = false;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {

            game.ScreenDict[Screens.Title].Draw(spriteBatch);
        }
    }
}
