/*
 * Lets the player adjust music and sound-effect volume in steps of ten and then save. Enter
 * rebuilds three vertical buttons (Music, SFX, Save) plus minus and plus arrows beside the first
 * two. ChangeButton treats left and right as volume changes and up and down as selection changes.
 * RefreshUI then rewrites the labels and hides the arrows at the 0 and 100 limits. Update handles
 * confirm and back, and Leave saves the settings.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace taldemex
{
    class OptionsScreen : Screen
    {
        Sprite background;
        Sprite foreground;

        List<Button> buttons;
        private Sprite sfxMinus;
        private Sprite sfxPlus;
        private Sprite musicMinus;
        private Sprite musicPlus;

        /// <summary>
        /// Index into buttons, kept between 0 and buttons.Count - 1 by ChangeButton.
        /// </summary>
        int currentButtonNumber;

        Button currentButton
        {
            get { return buttons[currentButtonNumber]; }
        }

        public OptionsScreen(GameManager game) : base(game)
        {
            // load
            background = new Sprite(game.Content.Load<Texture2D>("UI/Options_Back"), new Vector2(0, 0));
            foreground = new Sprite(game.Content.Load<Texture2D>("UI/Options_Front"), new Vector2(0, 0));
        }

        public override void Enter()
        {
            // player is taken here, so Enter must run before Update reads its presses.
            player = game.player;
            // new buttons
            buttons = new List<Button>();

            buttons.Add(new Button(game, new Vector2(520, 275), "Music")); // 0
            buttons.Add(new Button(game, new Vector2(520, 363), "SFX")); // 1
            // 2
            buttons.Add(new Button(game, new Vector2(520, 485), "Save"));

            sfxMinus = new Sprite(game.Content.Load<Texture2D>("UI/Button_Audio"), new Vector2(445, 363));
            sfxPlus = new Sprite(game.Content.Load<Texture2D>("UI/Button_Audio"), new Vector2(770, 363));
            musicMinus = new Sprite(game.Content.Load<Texture2D>("UI/Button_Audio"), new Vector2(445, 275));
            musicPlus = new Sprite(game.Content.Load<Texture2D>("UI/Button_Audio"), new Vector2(770, 275));

            // set hor frames
            sfxMinus.SetNumberOfHorizontalFrames(4);
            sfxPlus.SetNumberOfHorizontalFrames(4);
            musicMinus.SetNumberOfHorizontalFrames(4);
            musicPlus.SetNumberOfHorizontalFrames(4);
            sfxMinus.SetFrame(1);
            sfxPlus.SetFrame(3);
            musicMinus.SetFrame(1);
            musicPlus.SetFrame(3);

            sfxMinus.Position.Y += 10;
            sfxPlus.Position.Y += 10;
            musicMinus.Position.Y += 10;
            musicPlus.Position.Y += 10;


            // first highlight
            currentButtonNumber = 0;
            currentButton.Highlight();

            // refresh UI/buttons
            RefreshUI();

            buttons[0].textPosition.X -= 30;
            buttons[1].textPosition.X -= 30;
        }
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Arrows return to their rest frames on each update, so a pressed frame set in
            // ChangeButton only shows until the next reset.
            musicPlus.SetFrame(3);
            sfxPlus.SetFrame(3);
            musicMinus.SetFrame(1);
            sfxMinus.SetFrame(1);

            if (player.PressedAction2)
            {
                game.ChangeScreen(Screens.Main);
                game.PlayCue("UI_Cancel");
            }

            if (player.PressedAction1)
            {
                // save
                if (currentButton == buttons[2])
                {
                    game.ChangeScreen(Screens.Main);
                    game.PlayCue("UI_Cancel");
                    return;
                }
                else
                {
                    game.SetVolumes();
                }
            }

        }

        public override void ChangeButton(int xDirection, int yDirection)
        {
            // previouslyMax records whether SFX was at 100 before this input. For example, with
            // SFX at 100, pressing right gives previouslyMax true and no sample plays.
            Button lastButton = currentButton; bool soundSetting = false; bool previouslyMax = game.SFXVolume == 100;

            // unhighlight last
            currentButton.UnHighlight();


            if (xDirection < 0)
            {

                // The current row is found by comparing its label with those of buttons 0 and 1.
                // Labels such as "Music: 70%" and "SFX: 40%" never match each other. On Save
                // neither branch runs.
                if (currentButton.text == buttons[0].text)
                {
                    musicMinus.SetFrame(2);
                    game.MusicVolume -= 10;
                }
                else if (currentButton.text == buttons[1].text)
                {
                    sfxMinus.SetFrame(2);
                    game.SFXVolume -= 10;
                    soundSetting = true;
                }
                

                game.SetVolumes();

                if (soundSetting)
                {
                    // The sample plays after SetVolumes, so it is heard at the new SFX level as a
                    // preview.
                    game.PlayCue("Gem_Pickup");
                
                }


            }
            if (xDirection > 0)
            {

                if (currentButton.text == buttons[0].text)
                {
                    musicPlus.SetFrame(4);
                    game.MusicVolume += 10;
                }
                else if (currentButton.text == buttons[1].text)
                {
                    sfxPlus.SetFrame(4);
                    game.SFXVolume += 10;
                    soundSetting = true;
                }
                

                game.SetVolumes();

                if (soundSetting && !previouslyMax)
                {
                    game.PlayCue("Gem_Pickup");

                }

            }
            if (yDirection < 0)
            {
                // Up and down clamp rather than wrap: up from Music stays on Music, and down from
                // Save stays on Save.
                currentButtonNumber--;
                if (currentButtonNumber < 0)
                {
                    currentButtonNumber = 0;
                }
            }
            if (yDirection > 0)
            {
                currentButtonNumber++;
                if (currentButtonNumber > buttons.Count - 1)
                {
                    currentButtonNumber = buttons.Count - 1;
                }
            }

            // highlight current button
            currentButton.Highlight();

            // The select sound plays only when the selection actually moved, not on volume changes
            // or at a clamped edge.
            if (lastButton != currentButton)
            {
                game.PlayCue("UI_Select");
            }

            RefreshUI();
        }

        public override void Leave()
        {
            base.Leave();

            // Any exception from saving is caught and the pickup sample plays in its place, so
            // leaving the screen carries on.
            try
            {
                game.SaveGame();
            }
            catch
            {
                game.PlayCue("Gem_Pickup");
            }
        }

        public void RefreshUI()
        {

            // Labels show the percentage directly, so Music at 70 reads "Music: 70%". The minus
            // arrow hides at 0 and the plus arrow at 100.
            buttons[0].text = "Music: " + game.MusicVolume + "%";
            buttons[1].text = "SFX: " + game.SFXVolume + "%";
            if (game.MusicVolume == 0)
            {
                musicMinus.Visible = false;
            }
            else
            {
                musicMinus.Visible = true;

            }
            if (game.SFXVolume == 0)
            {
                sfxMinus.Visible = false;
            }
            else
            {
                sfxMinus.Visible = true;
                
            }
            if (game.MusicVolume == 100)
            {
                musicPlus.Visible = false;
            }
            else
            {
                musicPlus.Visible = true;
                
            }
            if (game.SFXVolume == 100)
            {
                sfxPlus.Visible = false;
            }
            else
            {
                sfxPlus.Visible = true;

            }

        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();


            base.Draw(spriteBatch);

            game.GraphicsDevice.Clear(Color.ForestGreen);

            background.Draw(spriteBatch);
            game.DrawGems(spriteBatch);

            // With the default deferred batch, draw order is call order: the foreground covers the
            // buttons, and the arrows are drawn on top of everything.
            foreach (Button button in buttons)
            {
                button.Draw(spriteBatch);
            }

            foreground.Draw(spriteBatch);

            sfxPlus.Draw(spriteBatch);
            sfxMinus.Draw(spriteBatch);
            musicPlus.Draw(spriteBatch);
            musicMinus.Draw(spriteBatch);

            spriteBatch.End();
        }
    }
}
