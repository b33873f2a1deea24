/*
 * Reads keyboard and gamepad input once per Update and answers input questions for the rest of the
 * game. Each Update keeps the previous and current snapshots, so the Pressed properties detect
 * edges (pressed or released this frame) while the IsPressing properties read the held state.
 * UpdateUIControls turns held directions into menu steps for game.PressButton: one step at once,
 * another after 0.5 seconds, then one every 0.1 seconds. It also holds the per-slot star bit masks
 * and the scores.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace taldemex
{
    class Player
    {
        #region FIELDS
        /// <summary>
        /// Previous and current frames are both kept; every edge test compares the two.
        /// </summary>
        KeyboardState lastRoundKeyboardState, currentRoundKeyboardState;
        GamePadState currentRoundGamepadState, lastRoundGamepadState;

        /// <summary>
        /// Defaults to PlayerIndex.One until SetIndex is called.
        /// </summary>
        public PlayerIndex currentIndex;
        public int CurrentZoneSelected;

        GameManager game;

        /// <summary>
        /// Indexed by save slot; Stars holds a bit mask per slot. Neither array is created here, so
        /// each must be assigned before AddStars or GetStarCount.
        /// </summary>
        public int[] Scores;
        public int[] Stars;

        #endregion


        public Player(GameManager game)
        {
            this.game = game;

            // Reading input here makes the first Update's previous snapshot real input, so a key
            // already held at start does not count as freshly pressed.
            currentRoundKeyboardState = Keyboard.GetState();
            currentRoundGamepadState = GamePad.GetState(currentIndex);
        }

        /// <summary>
        /// Must run once per frame before any input property is read, since it shifts the current
        /// snapshot into the previous one.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            lastRoundKeyboardState = currentRoundKeyboardState;
            currentRoundKeyboardState = Keyboard.GetState();

            lastRoundGamepadState = currentRoundGamepadState;
            currentRoundGamepadState = GamePad.GetState(currentIndex);

            UpdateUIControls(gameTime);

        }

        /// <summary>
        /// currentDirection is the held menu direction, timer counts down to its next repeat and
        /// boundaryTime is the repeat interval.
        /// </summary>
        Direction currentDirection = Direction.None;
        float timer;
        float boundaryTime = 0.1f;
        /// <summary>
        /// First drops a direction that is no longer held, then looks for a new press. Trace:
        /// pressing Down fires PressButton(Down) and sets timer to 0.5; held for 0.5 s it fires
        /// again and resets to 0.1, then fires every 0.1 s until released.
        /// </summary>
        public void UpdateUIControls(GameTime gameTime)
        {
            checkCurrentDirection();

            checkForDirectionChange();
            // The timer only runs while a direction is held, so no repeat fires after release.
            if (currentDirection != Direction.None)
            {
                timer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            if (timer <= 0)
            {
                timer = boundaryTime;
                game.PressButton(currentDirection);
            }
        }

        /// <summary>
        /// A new press restarts the long first delay. If several directions are newly pressed in
        /// one frame, the last check wins, in the order Down, Up, Left, Right.
        /// </summary>
        private void checkForDirectionChange()
        {
            bool changed = false;
            if (PressedDownInUI)
            {
                changed = true;
                currentDirection = Direction.Down;
            }
            if (PressedUpInUI)
            {
                changed = true;
                currentDirection = Direction.Up;
            }
            if (PressedLeftInUI)
            {
                changed = true;
                currentDirection = Direction.Left;
            }
            if (PressedRightInUI)
            {
                changed = true;
                currentDirection = Direction.Right;
            }
            if (changed)
            {
                timer = 0.5f;
                game.PressButton(currentDirection);
            }
        }

        /// <summary>
        /// Check if the direction we are currently in still applies
        /// </summary>
        private void checkCurrentDirection()
        {
            if (currentDirection != Direction.None)
            {
                switch (currentDirection)
                {
                    case Direction.Up:
                        if (!IsPressingUpInUI)
                        {
                            resetCurrentDirection();
                        }
                        break;
                    case Direction.Down:
                        if (!IsPressingDownInUI)
                        {
                            resetCurrentDirection();
                        }
                        break;
                    case Direction.Left:
                        if (!IsPressingLeftInUI)
                        {
                            resetCurrentDirection();
                        }
                        break;
                    case Direction.Right:
                        if (!IsPressingRightInUI)
                        {
                            resetCurrentDirection();
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Resetting to the short interval keeps timer above zero, so no step fires while no
        /// direction is held.
        /// </summary>
        private void resetCurrentDirection()
        {
            currentDirection = Direction.None;
            timer = boundaryTime;
        }


        public void Draw(SpriteBatch spriteBatch)
        {

        }

        #region Button Presses
        // Method controls used in game
        public bool IsPressingRight { get { return IsKeyboardPressingRight || IsGamepadPressingRight; } }
        /// <summary>
        /// The gamepad parts return false, so the game-control Right counts only the arrow key or
        /// D; the same holds for the other three directions.
        /// </summary>
        public bool IsKeyboardPressingRight { get { return currentRoundKeyboardState.IsKeyDown(Keys.Right) || currentRoundKeyboardState.IsKeyDown(Keys.D); } }
        public bool IsGamepadPressingRight { get { return false; } }
        public bool IsGamepadPressingRightInUI { get { return false; } }






        public bool IsPressingLeft { get { return IsKeyboardPressingLeft || IsGamepadPressingLeft; } }
        public bool IsKeyboardPressingLeft { get { return currentRoundKeyboardState.IsKeyDown(Keys.Left)|| currentRoundKeyboardState.IsKeyDown(Keys.A); } }
        public bool IsGamepadPressingLeft { get { return false; } }
        public bool IsGamepadPressingLeftInUI { get { return false; } }

        public bool IsPressingUp { get { return IsKeyboardPressingUp || IsGamepadPressingUp; } }
        public bool IsKeyboardPressingUp { get { return currentRoundKeyboardState.IsKeyDown(Keys.Up) || currentRoundKeyboardState.IsKeyDown(Keys.W); } }
        public bool IsGamepadPressingUp { get { return false; } }
        public bool IsGamepadPressingUpInUI { get { return false; } }

        public bool IsPressingDown { get { return IsKeyboardPressingDown || IsGamepadPressingDown; } }
        public bool IsKeyboardPressingDown { get { return currentRoundKeyboardState.IsKeyDown(Keys.Down)|| currentRoundKeyboardState.IsKeyDown(Keys.S); } }
        public bool IsGamepadPressingDown { get { return false; } }
        public bool IsGamepadPressingDownInUI { get { return false; } }


        /// <summary>
        /// UI presses fire on the frame a key goes down or the left stick first reaches 0.3 in that
        /// direction.
        /// </summary>
        public bool PressedDownInUI { get { return PressedDownKey(Keys.Down) || PressedDownKey(Keys.S) || PressedDownThumbstick(Direction.Down ); } }
        public bool PressedUpInUI { get { return PressedDownKey(Keys.Up) || PressedDownKey(Keys.W) || PressedDownThumbstick(Direction.Up ); } }
        public bool PressedRightInUI { get { return PressedDownKey(Keys.Right) || PressedDownKey(Keys.D) || PressedDownThumbstick(Direction.Right); } }
        public bool PressedLeftInUI { get { return PressedDownKey(Keys.Left) || PressedDownKey(Keys.A) || PressedDownThumbstick(Direction.Left) ; } }


        /// <summary>
        /// Keyboard-only press edges for game controls.
        /// </summary>
        public bool PressedDown { get { return PressedDownKey(Keys.Down) || PressedDownKey(Keys.S); } }
        public bool PressedUp { get { return PressedDownKey(Keys.Up) || PressedDownKey(Keys.W); } }
        public bool PressedLeft { get { return PressedDownKey(Keys.Left) || PressedDownKey(Keys.A); } }
        public bool PressedRight { get { return PressedDownKey(Keys.Right) || PressedDownKey(Keys.D); } }

        // Action1
        public bool IsPressingAction1 { get { return IsKeyboardPressingAction1 || IsGamepadPressingAction1; } }
        public bool IsGamepadPressingAction1 { get { return currentRoundGamepadState.IsButtonDown(Buttons.A); } }
        public bool IsKeyboardPressingAction1 { get { return currentRoundKeyboardState.IsKeyDown(Keys.Enter) || currentRoundKeyboardState.IsKeyDown(Keys.Space); } }

        // Action1
        public bool PressedAction1 { get { return PressedUpKey(Keys.Space) || PressedUpKey(Keys.Enter) || PressedUpButton(Buttons.A); } }

        // Action2
        public bool IsPressingAction2 { get { return currentRoundKeyboardState.IsKeyDown(Keys.LeftShift) || currentRoundGamepadState.IsButtonDown(Buttons.B); } }

        // Action3
        public bool IsPressingAction3 { get { return currentRoundKeyboardState.IsKeyDown(Keys.RightShift) || currentRoundGamepadState.IsButtonDown(Buttons.X); } }

        // Action2
        public bool PressedAction2 { get { return (currentRoundKeyboardState.IsKeyUp(Keys.LeftShift) && lastRoundKeyboardState.IsKeyDown(Keys.LeftShift)) || ((currentRoundGamepadState.IsButtonUp(Buttons.B) && lastRoundGamepadState.IsButtonDown(Buttons.B))); } }


        bool PressingKey(Keys key)
        {
            return currentRoundKeyboardState.IsKeyDown(key);
        }

        /// <summary>
        /// Release edge: up now, down in the previous snapshot; Action1, Action3 and pause fire on
        /// this.
        /// </summary>
        bool PressedUpKey(Keys key)
        {
            return currentRoundKeyboardState.IsKeyUp(key) && lastRoundKeyboardState.IsKeyDown(key);
        }

        /// <summary>
        /// Press edge: down now, up in the previous snapshot.
        /// </summary>
        bool PressedDownKey(Keys key)
        {
            return currentRoundKeyboardState.IsKeyDown(key) && lastRoundKeyboardState.IsKeyUp(key);
        }


        bool PressingButton(Buttons button)
        {
            return currentRoundGamepadState.IsButtonDown(button);
        }

        /// <summary>
        /// Gamepad release edge, used for Action1, Action3 and pause.
        /// </summary>
        bool PressedUpButton(Buttons button)
        {
            return (currentRoundGamepadState.IsButtonUp(button) && lastRoundGamepadState.IsButtonDown(button));
        }

        bool PressedDownButton(Buttons button)
        {
            return (currentRoundGamepadState.IsButtonDown(button) && lastRoundGamepadState.IsButtonUp(button));
        }
        // Action3
        public bool PressedAction3 { get { return PressedUpKey(Keys.RightShift) || PressedUpButton(Buttons.X); } }


        /// <summary>
        /// A stick direction counts when the left stick is past 0.3 on that axis; the stick's Y is
        /// positive upward.
        /// </summary>
        public bool IsLeftTSPressedUp
        {
            get
            {
                return currentRoundGamepadState.ThumbSticks.Left.Y > 0.3f;
            }
        }

        public bool IsLeftTSPressedDown
        {
            get
            {
                return currentRoundGamepadState.ThumbSticks.Left.Y < -0.3f;
            }
        }

        public bool IsLeftTSPressedRight
        {
            get
            {
                return currentRoundGamepadState.ThumbSticks.Left.X > 0.3f;
            }
        }

        public bool IsLeftTSPressedLeft
        {
            get
            {
                return currentRoundGamepadState.ThumbSticks.Left.X < -0.3f;
            }
        }

        /// <summary>
        /// Starts from the left stick with Y flipped so positive means down on screen, then any
        /// held key overrides its axis with a full -1 or 1. With opposite keys held, Up beats Down
        /// and Right beats Left because they are checked later. Example: stick (0.5, 0.8) with Left
        /// held gives (-1, -0.8).
        /// </summary>
        internal Vector2 GetDirection()
        {
            Vector2 direction = currentRoundGamepadState.ThumbSticks.Left;
            direction.Y *= -1;

            if (IsPressingDown)
            {
                direction.Y = 1;
            }
            if (IsPressingUp)
            {
                direction.Y = -1;
            }
            if (IsPressingLeft)
            {
                direction.X = -1;
            }
            if (IsPressingRight)
            {
                direction.X = 1;
            }
            return direction;
        }

        /// <summary>
        /// Also passes the index on to the game.
        /// </summary>
        internal void SetIndex(PlayerIndex i)
        {
            this.currentIndex = i;
            game.SetIndex(i);
        }

        /// <summary>
        /// The OR adds stars without removing any already earned in that slot; SaveSlot must be
        /// within the array.
        /// </summary>
        public void AddStars(int SaveSlot, Stars stars)
        {
            Stars[SaveSlot] = Stars[SaveSlot] | (int)stars;
        }

        #endregion


        /// <summary>
        /// Pause fires when Start or Escape is released.
        /// </summary>
        public bool WantsToPause { get { return PressedUpButton(Buttons.Start) || PressedUpKey(Keys.Escape); } }

        /// <summary>
        /// Held tests used for menu repeat; unlike the UI press edges they need the stick strictly
        /// past 0.3.
        /// </summary>
        public bool IsPressingUpInUI
        {
            get
            {
                return (IsKeyboardPressingUp || IsGamepadPressingUpInUI || currentRoundGamepadState.ThumbSticks.Left.Y > 0.3f);
            }
        }

        public bool IsPressingDownInUI
        {
            get
            {
                return (IsKeyboardPressingDown || IsGamepadPressingDownInUI || currentRoundGamepadState.ThumbSticks.Left.Y < -0.3f);
            }
        }

        public bool IsPressingLeftInUI
        {
            get
            {
                return (IsKeyboardPressingLeft || IsGamepadPressingLeftInUI || currentRoundGamepadState.ThumbSticks.Left.X < -0.3f);
            }
        }

        public bool IsPressingRightInUI
        {
            get
            {
                return (IsKeyboardPressingRight || IsGamepadPressingRightInUI || currentRoundGamepadState.ThumbSticks.Left.X > 0.3f);
            }
        }

        /// <summary>
        /// True only on the frame the stick crosses 0.3 in the given direction, e.g. X going from
        /// 0.2 to 0.4 counts as Right once; Direction.None gives false.
        /// </summary>
        public bool PressedDownThumbstick(Direction direction)
        {
            bool pressed = false;
            switch (direction)
            {
                case Direction.Left:
                    pressed = (lastRoundGamepadState.ThumbSticks.Left.X > -0.3f && currentRoundGamepadState.ThumbSticks.Left.X <= -0.3f);
                    break;
                case Direction.Right:
                    pressed = (lastRoundGamepadState.ThumbSticks.Left.X < 0.3f && currentRoundGamepadState.ThumbSticks.Left.X >= 0.3f);
                    break;
                case Direction.Up:
                    pressed = (lastRoundGamepadState.ThumbSticks.Left.Y < 0.3f && currentRoundGamepadState.ThumbSticks.Left.Y >= 0.3f);
                    break;
                case Direction.Down:
                    pressed = (lastRoundGamepadState.ThumbSticks.Left.Y > -0.3f && currentRoundGamepadState.ThumbSticks.Left.Y <= -0.3f);
                    break;
                default:
                    break;
            }
            return pressed;
        }

        public bool IsGamePadConnected
        {
            get
            {
                return this.currentRoundGamepadState.IsConnected;
            }
        }

        /// <summary>
        /// Counts bits 1, 2 and 4 of each slot, so a slot adds at most three. Example: slots {5, 7}
        /// give 2 + 3 = 5.
        /// </summary>
        internal int GetStarCount()
        {
            int count = 0;
            for (int i = 0; i <= Stars.Length-1; i++)
            {
                if ((Stars[i] & 1) == 1)
                {
                    count++;
                }
                if ((Stars[i] & 2) == 2)
                {
                    count++;
                }
                if ((Stars[i] & 4) == 4)
                {
                    count++;
                }
            }
            return count;
        }
    }
}
