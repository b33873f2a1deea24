/*
 * Serves as the base class for screens. It keeps the GameManager and the player, offers empty
 * Update, Draw, Enter, ChangeButton and SendMessage hooks for subclasses to override, and pauses
 * or resumes background music through the audio manager.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace taldemex
{
    class Screen
    {
        protected GameManager game;
        protected Player player;
        public bool Clicking;

        public Screen(GameManager game)
        {
            this.game = game;
            // The player is read once here, so the GameManager must create its player before it
            // builds any screen.
            player = game.player;
        }

        public virtual void ChangeButton(int X, int Y) { }

        public virtual void Update(GameTime gameTime) { }

        public virtual void Draw(SpriteBatch spriteBatch) { }

        public virtual void Enter() { }

        /// <summary>
        /// An override that skips the base call leaves Clicking set.
        /// </summary>
        public virtual void Leave()
        {
            Clicking = false;
        }

        internal virtual void SendMessage(string message) { }

        /// <summary>
        /// Turns a direction into a one-step offset for ChangeButton, with Y growing downward: Down
        /// gives (0, 1) and Up gives (0, -1); any other direction does nothing.
        /// </summary>
        internal virtual void MoveUI(Direction currentDirection)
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
            }
        }

        internal void Pause()
        {
            game.audioManager.PauseBGM();
        }

        internal void Resume()
        {
            game.audioManager.ResumeBGM();
        }
    }
}
