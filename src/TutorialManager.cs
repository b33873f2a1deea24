/*
 * Shows controller prompts above the creature to teach three lessons in a fixed order: move, use a
 * door, then attack. Update works only on the first lesson not yet in LessonsLearned; it picks the
 * button image to show and sets the lesson's flag once its condition is met. Draw then draws that
 * image at the creature. Both methods need game.creature, and Update also needs a loaded current
 * level and zone.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace taldemex
{
    class TutorialManager
    {
        GameManager game;

        /// <summary>
        /// Y and X have no image in ButtonImageDict; Update only ever assigns None, A, B or
        /// LeftThumbstick to displayButton.
        /// </summary>
        enum TutButtons
        {
            None,
            A,
            B,
            Y,
            X,
            Start,
            Back,
            LeftThumbstick
        }

        Dictionary<TutButtons, Sprite> ButtonImageDict;
        TutButtons displayButton = TutButtons.None;

        /// <summary>
        /// Each value is a separate bit, so learned lessons combine with |= and are tested with
        /// &amp;.
        /// </summary>
        [Flags]
        enum Lessons
        {
            None = 0,
            Move = 1,
            UseDoor = 2,
            Attack = 4
        }

        Lessons LessonsLearned = Lessons.None;

        public TutorialManager(GameManager game)
        {
            this.game = game;

            ButtonImageDict = new Dictionary<TutButtons, Sprite>()
            {
                { TutButtons.A, new Sprite(game.Content.Load<Texture2D>("UI/Button_Xbox_A"), Vector2.Zero)},
                { TutButtons.B, new Sprite(game.Content.Load<Texture2D>("UI/Button_Xbox_B"), Vector2.Zero)},
                { TutButtons.Start, new Sprite(game.Content.Load<Texture2D>("Buttons/Xbox_START"), Vector2.Zero)},
                { TutButtons.Back, new Sprite(game.Content.Load<Texture2D>("Buttons/Xbox_Back"), Vector2.Zero)},
                { TutButtons.LeftThumbstick, new Sprite(game.Content.Load<Texture2D>("Buttons/xboxControllerLeftThumbstick"), Vector2.Zero)}
           
            };

            // Scales the prompt images: the thumbstick to a quarter, and A and B to 30% truncated
            // to whole pixels; a width of 100 becomes 25 for the thumbstick and 30 for A or B.
            ButtonImageDict[TutButtons.LeftThumbstick].Width /= 4;
            ButtonImageDict[TutButtons.LeftThumbstick].Height /= 4;
            ButtonImageDict[TutButtons.B].Width = (int)(ButtonImageDict[TutButtons.B].Width * 0.3f);
            ButtonImageDict[TutButtons.B].Height = (int)(ButtonImageDict[TutButtons.B].Height*0.3f);
            ButtonImageDict[TutButtons.A].Width = (int)(ButtonImageDict[TutButtons.A].Width*0.3f);
            ButtonImageDict[TutButtons.A].Height = (int)(ButtonImageDict[TutButtons.A].Height*0.3f);
        }

        /// <summary>
        /// For the first ten updates, lastFramePosition is reset to the creature's current center
        /// before HasMoved is read, so HasMoved is false and the Move lesson cannot be completed in
        /// those frames.
        /// </summary>
        int startPositionUpdates = 10;



        Vector2 lastFramePosition;

        public void Update(GameTime gameTime)
        {
            if (startPositionUpdates > 0)
            {
                lastFramePosition = game.creature.Center;
                startPositionUpdates--;
            }

            // Only one branch runs per update, so a later lesson is not checked until the earlier
            // one is learned; once all three are learned, no branch runs and displayButton stays
            // None.
            if ((LessonsLearned & Lessons.Move) != Lessons.Move)
            {
                displayButton = TutButtons.LeftThumbstick;
                if (HasMoved)
                {
                    LessonsLearned |= Lessons.Move;
                    displayButton = TutButtons.None;
                }
            }
            else if ((LessonsLearned & Lessons.UseDoor) != Lessons.UseDoor)
            {
                if (game.creature.TouchingExit)
                {
                    displayButton = TutButtons.B;
                }
                else
                {
                    displayButton = TutButtons.None;
                }
                // Learned as soon as the current level is not the zone's first level, whether or
                // not the B prompt was ever shown.
                if (game.CurrentLevel != game.CurrentZone.Levels[0])
                {
                    LessonsLearned |= Lessons.UseDoor;
                }
            }
            else if ((LessonsLearned & Lessons.Attack) != Lessons.Attack)
            {
                if (NearBlocks)
                {
                    displayButton = TutButtons.A;
                }
                else {
                    displayButton = TutButtons.None;
                }
                if (HasBrokenBlocks)
                {
                    LessonsLearned |= Lessons.Attack;
                    displayButton = TutButtons.None;
                }
                
            }

            
            // Stored after the lesson checks, so the next update's HasMoved compares against this
            // frame's center.
            lastFramePosition = game.creature.Center;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (displayButton != TutButtons.None)
            {
                // There is one shared Sprite per button, and it is moved on each draw: to the
                // creature's center, 60 up, shifted by GetHorizontalCenterForUI, then centered on
                // that point.
                Sprite sprite = ButtonImageDict[displayButton];
                sprite.Position = game.creature.Center;
                sprite.Position.Y -= 60;
                sprite.Position.X += game.creature.GetHorizontalCenterForUI();
                sprite.Center(true, true);
                sprite.Draw(spriteBatch);
            }
        }

        public bool HasMoved
        {
            get
            {
                return lastFramePosition != game.creature.Center;
            }
        }

        /// <summary>
        /// True if any block within range 1 of the creature is both solid and breakable, which is
        /// when the attack prompt appears.
        /// </summary>
        public bool NearBlocks
        {
            get
            {
                foreach (Block item in game.CurrentLevel.GetBlocks(game.creature.Center, 1))
                {
                    if (item.Solid && item.Breakable)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool HasBrokenBlocks
        {
            get
            {
                // Any non-solid block within range 2 counts as broken. Empty cells hold no block, so
                // they do not count.
                foreach (Block item in game.CurrentLevel.GetBlocks(game.creature.Center, 2))
                {
                    if (!item.Solid)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }
}
