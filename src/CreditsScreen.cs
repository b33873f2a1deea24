/*
 * Runs a credits roll that loops without end. Enter builds a list of text elements stacked
 * downward from the bottom edge of the screen. Each Update moves every element up by scrollSpeed
 * and checks whether the last element has passed the top edge; when it has, PopulateCredits
 * rebuilds the list so the roll starts again. The action buttons return to the main menu, and Draw
 * paints the background, the floating gems, the back button and then the credits inside one sprite
 * batch.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace taldemex
{
    class CreditsScreen : Screen
    {
        Sprite background;
        Sprite foreground;
        Button backButton;

        /// <summary>
        /// PopulateCredits builds this list, so it is null until Enter runs, and Update reads its
        /// last entry, which needs at least one element.
        /// </summary>
        List<CreditsElement> credits;
        /// <summary>
        /// Added to each element's Y once per Update, and elapsed time is not used, so the roll
        /// moves up one unit per update.
        /// </summary>
        float scrollSpeed = -1;

        /// <summary>
        /// Holds text and image sprites that scroll together; this screen only fills it with a
        /// single TextSprite.
        /// </summary>
        class CreditsElement
        {
            public List<TextSprite> strings;
            public List<Sprite> sprites;

            public CreditsElement()
            {
                strings = new List<TextSprite>();
                sprites = new List<Sprite>();
            }

            public CreditsElement(TextSprite textstring)
            {
                strings = new List<TextSprite>();
                sprites = new List<Sprite>();
                strings.Add(textstring);
            }

            public CreditsElement(Sprite image)
            {
                strings = new List<TextSprite>();
                sprites = new List<Sprite>();
                sprites.Add(image);
            }

            public void Update(GameTime gameTime, float ScrollSpeed) {
                foreach (TextSprite item in strings)
                {
                    item.Position.Y += ScrollSpeed;
                }

                foreach (Sprite item in sprites)
                {
                    item.Position.Y += ScrollSpeed;
                }
            }

            public void Draw(SpriteBatch spriteBatch) {
                foreach (TextSprite item in strings)
                {
                    item.Draw(spriteBatch);
                }

                foreach (Sprite item in sprites)
                {
                    item.Draw(spriteBatch);
                }
            }

            /// <summary>
            /// Returns the smallest Y among its sprites, capped at SCREEN_HEIGHT, so an empty
            /// element returns SCREEN_HEIGHT and is never reported off screen.
            /// </summary>
            int highestElementY()
            {
                int highest = CONSTANTS.SCREEN_HEIGHT;

                foreach (TextSprite item in strings)
                {
                    if (item.Position.Y < highest)
                    {
                        highest = (int)item.Position.Y;
                    }
                }

                foreach (Sprite item in sprites)
                {
                    if (item.Position.Y < highest)
                    {
                        highest = (int)item.Position.Y;
                    }
                }

                return highest;
            }

            /// <summary>
            /// True once the smallest Y drops below zero, that is, above the top edge.
            /// </summary>
            public bool IsOffScreen { get { return highestElementY() < 0; } }

        }

        public CreditsScreen(GameManager game)
            : base(game)
        {
            background = new Sprite(game.Content.Load<Texture2D>("UI/Credits_Back"), new Vector2(0, 0));
            foreground = new Sprite(game.Content.Load<Texture2D>("UI/Credits_Front"), new Vector2(0, 0));
            backButton = new Button(game, new Vector2(1000, 75), "Back");
            backButton.ChangeWidth(0.50f);
            backButton.Highlight();
        }

        public override void Enter()
        {
            player = game.player;
            // Rebuilding here starts the roll from the bottom each time the screen is entered.
            PopulateCredits();
        }

        public void PopulateCredits()
        {
            // Example: the first header starts at SCREEN_HEIGHT and its group of four names
            // returns SCREEN_HEIGHT + 180. The second group returns SCREEN_HEIGHT + 360, and the
            // third group's last name sits at SCREEN_HEIGHT + 450, so at speed -1 it goes below
            // zero after SCREEN_HEIGHT + 451 updates.
            int textPos = CONSTANTS.SCREEN_HEIGHT;
            credits = new List<CreditsElement>();
            textPos = AddGroup("CyriMex Games", new string[] { "Alex Carter", "Blake Morgan", "Casey Reed", "Dana Quinn-Reed" }, textPos);
            textPos = AddGroup("Playtesters", new string[] { "Erin Walsh", "Frank Miles", "Glen Porter II", "Glen Porter III" }, textPos);
            textPos = AddGroup("Special Thanks", new string[] { "Hana Brooks", "Ivy Brooks", "Frank Miles" }, textPos);
        }

        /// <summary>
        /// Places the header at y and the first name 50 below it, with 20 between names, then adds
        /// another 50 for the next group's header; four names give y + 180, and no names give y +
        /// 100.
        /// </summary>
        int AddGroup(string header, string[] names, int y)
        {
            credits.Add(new CreditsElement(new TextSprite(game.Content.Load<SpriteFont>("creditsHeader"), header, new Vector2(500, y))));
            y += 50;
            foreach (string name in names)
            {
                credits.Add(new CreditsElement(new TextSprite(game.Content.Load<SpriteFont>("creditsNormal"), name, new Vector2(500, y))));
                y += 20;
            }
            y += 50;
            return y;
        }

        #region Input

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Check for clicking input
            if (player.IsPressingAction1)
            {
                // Clicking is inherited from Screen, and Leave clears it when the screen is left.
                Clicking = true;
                backButton.StartClicking();
            }

            // Check for button release
            if (player.PressedAction1)
            {
                // Changing screens does not end this call, so the credits still scroll for the
                // rest of this update.
                game.ChangeScreen(Screens.Main);
                game.PlayCue("UI_Cancel");
            }

            if (player.PressedAction2) {
                game.ChangeScreen(Screens.Main);
                game.PlayCue("UI_Cancel");
            }

            foreach (CreditsElement item in credits)
            {
                item.Update(gameTime, scrollSpeed);
            }

            // Only the last element is tested because it is placed lowest and is therefore the
            // last to pass the top edge.
            if (credits[credits.Count - 1].IsOffScreen) {
                PopulateCredits();
            }
        }

        #endregion


        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();

            base.Draw(spriteBatch);

            // The clear works even after Begin because a deferred SpriteBatch sends nothing to the
            // device until End.
            game.GraphicsDevice.Clear(Color.ForestGreen);
            background.Draw(spriteBatch);

            game.DrawGems(spriteBatch);
            backButton.Draw(spriteBatch);
            
            foreach (CreditsElement item in credits)
            {
                item.Draw(spriteBatch);
            }

            spriteBatch.End();
        }
    }
}
