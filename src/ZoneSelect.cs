/*
 * Runs the zone selection screen: a scrolling column of nine zone entries, a Back button to its
 * right, and a details panel for the highlighted zone. Enter rebuilds every entry from the
 * player's stars and scores, restores the last selected row and scrolls it into view. ChangeButton
 * moves the highlight, scrolling the column and the scroll bar thumb one 88-pixel row at a time.
 * Update turns action presses into starting gameplay or returning to the main screen, and Leave
 * stores the selected row on the player. Draw shows only entries lying wholly inside the column
 * window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace taldemex
{
    class ZoneSelect : Screen
    {
        Sprite label, foreground;
        Sprite topArrow, bottomArrow;
        int currentZoneNumber;
        List<ZonePreview> zoneColumn;

        /// <summary>
        /// True while the Back button, not a zone entry, holds the highlight; Enter does not reset
        /// it, so it carries over between visits.
        /// </summary>
        bool HighlightingBack = false;
        
        Button exitButton;

        SpriteFont highScoreFont;

        /// <summary>
        /// Vertical window of the column in screen pixels: entries are laid out 88 pixels apart
        /// from the top edge, and only those fully between the two edges are drawn.
        /// </summary>
        int ZoneColumnTop = 238, ZoneColumnBottom = 590;

        /// <summary>
        /// Distance the scroll bar thumb moves for one row of scrolling, set in Enter to the track
        /// height divided by the number of entries.
        /// </summary>
        int scrollHeight;

        ZoneInfoPreview zoneInfoPreview;

        

        Sprite scrollBarInside, scrollBarOutside;

        public ZoneSelect(GameManager game)
            : base(game)
        {
            player = game.player;

            highScoreFont = game.Content.Load<SpriteFont>("scoreFont");

            label = new Sprite(game.Content.Load<Texture2D>("UI/Level_Select"), new Vector2(0,0));
            foreground = new Sprite(game.Content.Load<Texture2D>("UI/Level_Select_Front"), new Vector2(0, 0));


            exitButton = new ExitButton(game, new Vector2(1055, 600), "Back");

            zoneInfoPreview = new ZoneInfoPreview(game);

            topArrow = new Sprite(game.Content.Load<Texture2D>("UI/Scroll_Up"), new Vector2(460, 210));
            topArrow.Center(true, false);
            bottomArrow = new Sprite(game.Content.Load<Texture2D>("UI/Scroll_Down"), new Vector2(460, 590));
            bottomArrow.Center(true, false);
        }

        void HighlightButton(Button button)
        {
            button.Highlight();        
        }

        /// <summary>
        /// Button of the highlighted zone entry; it still returns that entry while the Back button
        /// is highlighted.
        /// </summary>
        public Button CurrentButton
        {
            get
            {
                return CurrentZone.button;
            }
        }

        ZonePreview CurrentZone
        {
            get
            {
                return zoneColumn[currentZoneNumber];
            }
        }
        
        
        
        /// <summary>
        /// Rebuilds the entries on every visit so that unlock state, stars and labels reflect the
        /// player's current progress.
        /// </summary>
        public override void Enter()
        {
            player = game.player;
    
            zoneColumn = new List<ZonePreview>();
            // Star flags are read from Stars[1] through Stars[9], one per entry in column order;
            // every HighScore argument is 0.
            zoneColumn.Add(new ZonePreview(game,player.Stars[1],0, Zones.Tutorial));
            zoneColumn.Add(new ZonePreview(game,player.Stars[2],0, Zones.One));
            zoneColumn.Add(new ZonePreview(game,player.Stars[3],0, Zones.Two));
            zoneColumn.Add(new ZonePreview(game, player.Stars[4], 0, Zones.Three));
            zoneColumn.Add(new ZonePreview(game, player.Stars[5], 0, Zones.Four));
            zoneColumn.Add(new ZonePreview(game, player.Stars[6], 0, Zones.Five));
            zoneColumn.Add(new ZonePreview(game, player.Stars[7], 0, Zones.Six));
            zoneColumn.Add(new ZonePreview(game, player.Stars[8], 0, Zones.Seven));
            zoneColumn.Add(new ZonePreview(game, player.Stars[9], 0, Zones.Eight));
            


            // Entry i starts with its top at 238 + 88 * i, so the ninth entry (i = 8) starts at
            // 942, well below the window.
            for (int i = 0; i <= zoneColumn.Count - 1; i++)
            {
                zoneColumn[i].MoveTo(new Vector2(340, ZoneColumnTop + 88 * i));

            }

            // Both scroll bar sprites are recreated here, so the thumb starts back at the top of
            // the track on each visit.
            scrollBarInside = new Sprite(game.Content.Load<Texture2D>("UI/Scroll_Bar_Inside"), new Vector2(314, 256));
            scrollBarOutside = new Sprite(game.Content.Load<Texture2D>("UI/Scroll_Bar_Outside"), new Vector2(312, 238));

            int trackHeight = scrollBarOutside.Height - 36;
            // The thumb covers four ninths of the track, matching the four row tops (238, 326, 414
            // and 502) that fall above ZoneColumnBottom. Each row of scrolling moves it one ninth:
            // a 360-pixel track, for example, gives a scrollHeight of 40 and a 160-pixel thumb.
            float multiplier = 4f / zoneColumn.Count;
            
            scrollHeight = (int)(1f / zoneColumn.Count * trackHeight);
            
            scrollBarInside.Height = (int)(trackHeight * multiplier);
            
            // Restores the row that Leave stored on the player.
            currentZoneNumber = player.CurrentZoneSelected;
            
            // If Back was highlighted when the screen was last left, the zone entry stays
            // unhighlighted.
            if (!HighlightingBack)
            {
                CurrentButton.Highlight();
            }
            // Scrolls until the restored row's top is above the bottom edge. For row 5 the top
            // starts at 678; one shift gives 590, which is still at the edge, and a second gives
            // 502, so the thumb moves down two steps.
            while (CurrentZone.button.buttonSprite.DrawRectangle.Top >= ZoneColumnBottom)
            {
                scrollBarInside.Position.Y += scrollHeight;
                foreach (ZonePreview preview in zoneColumn)
                {
                    preview.Move(new Vector2(0, -88));
                }
            }



            // Raises each entry's shown high score to the player's saved score where that is
            // higher, before the panel reads it.
            foreach (ZonePreview p in zoneColumn)
            {
                p.RefreshHighScore();
            }

            zoneInfoPreview.RefreshLook(CurrentZone, CurrentZone.info);
        }

        /// <summary>
        /// Stores the highlighted row so the next Enter reopens on it.
        /// </summary>
        public override void Leave()
        {
            base.Leave();
            player.CurrentZoneSelected = currentZoneNumber;
        
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);


            // While the action button is held, the target starts its click animation and Clicking
            // is set, which makes ChangeButton ignore navigation; a locked zone never starts
            // clicking.
            if (player.IsPressingAction1)
            {
                if (HighlightingBack)
                {
                    Clicking = true;
                    exitButton.StartClicking();
                }
                else if(CurrentZone.Unlocked)
                {
                    Clicking = true;
                    CurrentButton.StartClicking();
                }
            }


            //button pressing functionality
            if (player.PressedAction2)
            {
                // The cancel press returns to the main screen from any highlight.
                game.ChangeScreen(Screens.Main);
                game.PlayCue("UI_Cancel");
            }
            // On the action press, Back returns to the main screen. An unlocked zone starts
            // gameplay with its name, zone, level count and the player's saved score for it, and a
            // locked zone only plays the cancel cue.
            if (player.PressedAction1)
            {
                if (HighlightingBack)
                {
                    game.ChangeScreen(Screens.Main);
                    game.PlayCue("UI_Cancel");
                }
                else if (CurrentZone.Unlocked)
                {
                    game.PlayCue("UI_Choose");
                    game.EnterGameplay(CurrentZone.Name, CurrentZone.Zone, CurrentZone.NumberOfLevels, player.Scores[(int)CurrentZone.Zone]);
                }
                else
                {
                    game.PlayCue("UI_Cancel");
                }
            }

            zoneInfoPreview.Update(gameTime);
        }

        /// <summary>
        /// Maps a direction to a one-step (x, y) move; Down is +1 in y, the next entry lower in the
        /// column.
        /// </summary>
        internal override void MoveUI(Direction currentDirection)
        {
            switch (currentDirection)
            {
                case Direction.Down:
                    ChangeButton(0, 1);
                    break;
                case Direction.Left:
                    ChangeButton(-1, 0);
                    break;
                case Direction.Right:
                    ChangeButton(1, 0);
                    break;
                case Direction.Up:
                    ChangeButton(0, -1);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// High scores are refreshed first, then nothing moves while a click is in progress. prev
        /// and prevHighlight record the starting state, so the cue and panel refresh happen only
        /// when the highlight really moved.
        /// </summary>
        public override void ChangeButton(int xDirection, int yDirection)
        {
            RefreshHighScores();
            if (!Clicking)
            {
                Button prev = CurrentButton;
                bool prevHighlight = HighlightingBack;

                CurrentButton.UnHighlight();

                // From the column, Right jumps to Back and Left does nothing; Up and Down step one
                // row, clamped to the first and last entry.
                if (!HighlightingBack)
                {
                    if (xDirection > 0)
                    {
                        exitButton.Highlight();
                        HighlightingBack = true;

                    }
                    if (yDirection < 0)
                    {
                        currentZoneNumber--;
                        if (currentZoneNumber < 0)
                        {

                            currentZoneNumber = 0;
                        }
                        // If the new row lies wholly above the window (its bottom at or above
                        // 238), every entry shifts down one 88-pixel row and the thumb moves up
                        // one step.
                        Rectangle currentRect = CurrentZone.button.buttonSprite.DrawRectangle;
                        if (currentRect.Bottom <= ZoneColumnTop )
                        {
                            scrollBarInside.Position.Y -= scrollHeight;
                            foreach (ZonePreview preview in zoneColumn)
                            {
                                preview.Move(new Vector2(0, 88));

                            }
                        }



                    }
                    if (yDirection > 0)
                    {
                        currentZoneNumber++;
                        if (currentZoneNumber > zoneColumn.Count - 1)
                        {
                            currentZoneNumber = zoneColumn.Count - 1;
                        }
                        // Mirror case: a row whose top reaches 590 or more moves every entry up 88
                        // pixels and the thumb down one step.
                        if (CurrentZone.button.buttonSprite.DrawRectangle.Top >= ZoneColumnBottom)
                        {
                            scrollBarInside.Position.Y += scrollHeight;
                            foreach (ZonePreview preview in zoneColumn)
                            {
                                preview.Move(new Vector2(0, -88));

                            }
                        }
                    }
                }
                else
                {
                    // While Back is highlighted only Left has an effect, returning the highlight
                    // to the zone row it came from; Up and Down are ignored.
                    if (xDirection < 0)
                    {
                        exitButton.UnHighlight();
                        HighlightingBack = false;
                    }


                }

                if (!HighlightingBack)
                {
                    CurrentButton.Highlight();
                }

                // At either end of the column the clamp leaves the button unchanged, so no cue
                // plays; switching to or from Back changes the flag and does play it.
                if (prev != CurrentButton || HighlightingBack != prevHighlight)
                {
                    game.PlayCue("UI_Select");
                    zoneInfoPreview.RefreshLook(CurrentZone, CurrentZone.info);
                }

            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            
            // Everything is drawn in one batch in call order, so later calls paint over earlier
            // ones and foreground ends up on top.
            spriteBatch.Begin();

            base.Draw(spriteBatch);
            game.GraphicsDevice.Clear(Color.ForestGreen);

            label.Draw(spriteBatch);
            game.DrawGems(spriteBatch);
            
            // An entry is drawn only when its button lies wholly between ZoneColumnTop and
            // ZoneColumnBottom, which hides partly scrolled rows; its stars are not checked
            // separately.
            foreach (ZonePreview preview in zoneColumn)
            {
                Rectangle rect = preview.button.buttonSprite.DrawRectangle;
                if (rect.Top >= ZoneColumnTop)
                {
                    if (preview.button.buttonSprite.DrawRectangle.Bottom <= ZoneColumnBottom)
                    {
                        preview.Draw(spriteBatch);
                    }
                }
            }

            exitButton.Draw(spriteBatch);
            zoneInfoPreview.Draw(spriteBatch);
            scrollBarOutside.Draw(spriteBatch);
            scrollBarInside.DrawWithoutCentering(spriteBatch);
            foreground.Draw(spriteBatch);
            
            spriteBatch.End();

        }

        /// <summary>
        /// Called at the start of every ChangeButton, so each move rereads the player's saved
        /// scores.
        /// </summary>
        public void RefreshHighScores()
        {
            for (int i = 0; i <= zoneColumn.Count - 1; i++)
            {
                zoneColumn[i].RefreshHighScore();

            }
        }

        /// <summary>
        /// Details panel for the highlighted entry. RefreshLook fills its texts and star icons, and
        /// Draw shows either the full details or, for a locked zone, only the unlock message with
        /// the player's star total.
        /// </summary>
        class ZoneInfoPreview
        {
            Sprite background;
            List<Sprite> sprites;
            List<TextSprite> textSprites;
            GameManager game;

            public bool Unlocked = true;

            Texture2D earnedStarTexture, blankStarTexture;

            TextSprite unlockText, unlockText2;

            public ZoneInfoPreview(GameManager game)
            {
                this.game = game;
                background = new Sprite(game.Content.Load<Texture2D>("UI/ZoneSelect_TextField"), new Vector2(602+3, 238));
            
                sprites = new List<Sprite>();
                textSprites = new List<TextSprite>();
                // Text slots by index: 0 is the title, 1 the level count, 2 the high score, 3 to 5
                // the labels beside the three star icons, and 6 the player's star total.
                // RefreshLook and Draw rely on these positions.
                textSprites.Add(new TextSprite(game.Content.Load<SpriteFont>("scoreFont"), "Zone # Info", new Vector2(35 + 605, 265)));
                textSprites.Add(new TextSprite(game.Content.Load<SpriteFont>("HighScoreFont"), "Levels: ", new Vector2(35 + 605, 326)));
                textSprites.Add(new TextSprite(game.Content.Load<SpriteFont>("HighScoreFont"), "High Score: ", new Vector2(35 + 605, 386)));

                textSprites.Add(new TextSprite(game.Content.Load<SpriteFont>("HighScoreFont"), "Completed Zone", new Vector2(30 + 632 + 8, 451 - 5)));
                textSprites.Add(new TextSprite(game.Content.Load<SpriteFont>("HighScoreFont"), "Set High Score", new Vector2(30 + 632 + 8, 491 - 5)));
                textSprites.Add(new TextSprite(game.Content.Load<SpriteFont>("HighScoreFont"), "Collected All Gems", new Vector2(30 + 632 + 8, 531 - 5)));



                textSprites.Add(new TextSprite(game.Content.Load<SpriteFont>("scoreFont"), ": ", new Vector2(1010, 100)));

                // Sprite slots: 0 to 2 are the star icons beside the labels at text indices 3 to
                // 5, and 3 is the scaled star drawn left of the star total.
                sprites.Add(new Sprite(game.Content.Load<Texture2D>("UI/Icon_Star_Gold"), new Vector2(35 + 605, 451)));
                sprites.Add(new Sprite(game.Content.Load<Texture2D>("UI/Icon_Star_Gold"), new Vector2(35 + 605, 491)));
                sprites.Add(new Sprite(game.Content.Load<Texture2D>("UI/Icon_Star_Gold"), new Vector2(35 + 605, 531)));

                Sprite last = new Sprite(game.Content.Load<Texture2D>("Gems/Star_Gold"), new Vector2(textSprites[6].Position.X-60, textSprites[6].Position.Y-10));
                last.Scale(.8f);
                sprites.Add(last);

                earnedStarTexture = game.Content.Load<Texture2D>("UI/Icon_Star_Gold");
                blankStarTexture = game.Content.Load<Texture2D>("UI/Icon_Star_Empty");



                unlockText = new TextSprite(game.Content.Load<SpriteFont>("scoreFont"), "Locked", new Vector2(35 + 605, 265));
                unlockText2 = new TextSprite(game.Content.Load<SpriteFont>("HighScoreFont"), "", new Vector2(35 + 605, 365));
            }


            public void Update(GameTime gameTime)
            { }


            /// <summary>
            /// The star total is updated for locked and unlocked zones alike, since both layouts
            /// draw it.
            /// </summary>
            public void RefreshLook(ZonePreview zone, ZoneInfo info)
            {
                textSprites[6].Text = "Collected: " + game.player.GetStarCount();
                
                if (zone.Unlocked)
                {
                    Unlocked = true;

                    textSprites[0].Text = zone.Name+" Info";
                    textSprites[1].Text = "Levels: " + zone.NumberOfLevels;
                    textSprites[2].Text = "High Score: " + zone.HighScore;
                    // StarsEarned is a bit set: 1 for completed, 2 for high score and 4 for all
                    // gems, matching the labels. A value of 5, for example, lights the first and
                    // third icons and leaves the second empty.
                    if ((zone.StarsEarned & 1) == 1)
                    {
                        sprites[0].texture = earnedStarTexture;


                    }
                    else
                    {
                        sprites[0].texture = blankStarTexture;
                    }

                    if ((zone.StarsEarned & 2) == 2)
                    {
                        sprites[1].texture = earnedStarTexture;


                    }
                    else
                    {
                        sprites[1].texture = blankStarTexture;
                    }

                    if ((zone.StarsEarned & 4) == 4)
                    {
                        sprites[2].texture = earnedStarTexture;


                    }
                    else
                    {
                        sprites[2].texture = blankStarTexture;
                    }
                    


                }
                else
                {
                    Unlocked = false;
                    // Remaining stars are the requirement minus the stars collected, with singular
                    // wording for exactly one. The title and detail texts keep their old values
                    // because the locked layout does not draw them.
                    if (info.UnlockRequirement - game.player.GetStarCount() == 1)
                    {
                        unlockText2.Text = "Find " + (info.UnlockRequirement - game.player.GetStarCount()) + " more star to unlock!";
                        
                        
                    }
                    else
                    {
                        unlockText2.Text = "Find " + (info.UnlockRequirement - game.player.GetStarCount()) + " more stars to unlock!";
                        
                    }

                }
            }

            
            public void Draw(SpriteBatch spriteBatch)
            {
                background.Draw(spriteBatch);
                if (Unlocked)
                {
                    foreach (Sprite sprite in sprites)
                    {
                        sprite.Draw(spriteBatch);


                    }

                    foreach (TextSprite text in textSprites)
                    {
                        text.Draw(spriteBatch);

                    }
                }
                else
                {
                    unlockText.Draw(spriteBatch);
                    unlockText2.Draw(spriteBatch);
                    textSprites[6].Draw(spriteBatch);
                    sprites[3].Draw(spriteBatch);
                }

            }
        }


        /// <summary>
        /// One row of the column: its button, three star icons, and the zone data copied from
        /// Info.ZonesInfo for that zone.
        /// </summary>
        class ZonePreview
        {
        
            public bool Unlocked = false;
            public int HighScore;
            public int StarsEarned;
            public ZoneButton button;
            Vector2 StarOffset = new Vector2(205, 10);
            public int NumberOfLevels;
            public string Name; 
            public string FileHeader; 
            public Zones Zone;
            public ZoneInfo info;
            public Sprite[] StarSprites;
            GameManager game;

            public ZonePreview(GameManager game, int StarsEarned, int HighScore, Zones Zone)
            {
                this.game = game;
                //Can't forget this/own Zone
                this.Zone = Zone;
                info = Info.ZonesInfo[Zone];

                //Load Info
                Name = info.Name;
                NumberOfLevels = info.Levels;
                FileHeader = info.FileHeader;
                
                //Set Stars and HighScore
                this.StarsEarned = StarsEarned;
                // The shown high score starts at the zone's point requirement; RefreshHighScore
                // later raises it to the player's saved score when that is higher.
                this.HighScore = info.PointRequirement;

                if (game.player.Scores[(int)Zone] > HighScore)
                {
                    HighScore = game.player.Scores[(int)Zone];
                }

                if (Zone == Zones.Tutorial || ((int)Zone == 0))
                {
                    Unlocked = true;

                }

                // Tutorial is always unlocked; any other zone unlocks once the player's total star
                // count reaches its UnlockRequirement, so a requirement of 6 is met by 6 or more
                // stars.
                int starCount = game.player.GetStarCount();
                switch (Zone)
                {
                    case Zones.Tutorial:
                        Unlocked = true;
                        break;
                    default:
                        if (starCount >= info.UnlockRequirement)
                        {
                            Unlocked = true;
                        }
                        break;
                }

                // A locked entry's button reads Locked instead of the zone name.
                if (Unlocked)
                {
                    button = new ZoneButton(game, new Vector2(325, 0), Name);
                    
                }
                else
                {
                    button = new ZoneButton(game, new Vector2(325, 0), "Locked");
                }
                // These starting positions are replaced by MoveTo, which Enter calls for every
                // entry.
                StarSprites = new Sprite[3] 
                { 
                    new Sprite(game.Content.Load<Texture2D>("UI/Icon_Star_Empty"), new Vector2(0,0)),
                    new Sprite(game.Content.Load<Texture2D>("UI/Icon_Star_Empty"), new Vector2(0,20)),
                    new Sprite(game.Content.Load<Texture2D>("UI/Icon_Star_Empty"), new Vector2(0,40))


                };

                foreach (Sprite spr in StarSprites)
                {
                    spr.Position.X += 200;
                }


                // Same bit layout as the details panel: bit 1 switches the top icon to the gold
                // texture, bit 2 the middle one and bit 4 the bottom one.
                if ((StarsEarned & 4) == 4)
                {
                    StarSprites[2].texture = game.Content.Load<Texture2D>("UI/Icon_Star_Gold");


                }
                if ((StarsEarned & 2) == 2)
                {
                    StarSprites[1].texture = game.Content.Load<Texture2D>("UI/Icon_Star_Gold");


                }
                if ((StarsEarned & 1) == 1)
                {
                    StarSprites[0].texture = game.Content.Load<Texture2D>("UI/Icon_Star_Gold");


                }

            }

            /// <summary>
            /// Places the button at location and stacks the stars 20 pixels apart, 205 to the right
            /// and starting 10 below; location (340, 238) gives stars at x 545 and y 248, 268 and
            /// 288.
            /// </summary>
            public void MoveTo(Vector2 location)
            {
                button.MoveTo(location);
                for (int i = 0; i <= StarSprites.Length - 1; i++)
                {
                    StarSprites[i].Position.X = location.X + StarOffset.X;
                    StarSprites[i].Position.Y = location.Y + StarOffset.Y + 20 * i;

                }

            }
            /// <summary>
            /// Relative move built on MoveTo, using the button's current position as the base;
            /// scrolling calls it with 88 or -88 in y.
            /// </summary>
            public void Move(Vector2 distance)
            {
                MoveTo(distance + button.Position);
            }

            public void Draw(SpriteBatch spriteBatch)
            {
                button.Draw(spriteBatch);
                // Stars are hidden for locked zones.
                if (Unlocked)
                {
                    foreach (Sprite s in StarSprites)
                    {
                        s.Draw(spriteBatch);


                    }
                }
            }

            /// <summary>
            /// Only ever raises HighScore, never lowers it.
            /// </summary>
            internal void RefreshHighScore()
            {
                if (game.player.Scores[(int)Zone] > HighScore)
                {
                    HighScore = game.player.Scores[(int)Zone];
                }
            }
        }


        /// <summary>
        /// Column button that passes its label, either the zone name or Locked, on to Button.
        /// </summary>
        class ZoneButton : Button
        {
            public ZoneButton(GameManager game, Vector2 position, string text) : base(game, position, text)
            {


            }

            internal void Move(Vector2 direction)
            {
            }
        }
        
    
    }
}
