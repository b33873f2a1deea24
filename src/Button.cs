using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace taldemex
{
    /// <summary>
    /// A three-frame sprite with its text centred on it; frame 1 is normal, 2 is highlighted and 3
    /// is pressed.
    /// </summary>
    class Button
    {
        public Player player;
        GameManager game;
        Color color = new Color(220, 221, 222, 255);

        public Sprite buttonSprite;
        public Vector2 Position { get { return buttonSprite.Position; } }

        public string text;
        protected SpriteFont font;

        public Vector2 textPosition;
        public Button(GameManager game, Vector2 position, string text)
        {
            this.game = game;
            this.text = text;
            player = game.player;

            //Button
            buttonSprite = new Sprite(game.Content.Load<Texture2D>("UI/Button"), position);
            buttonSprite.SetNumberOfHorizontalFrames(3);

            //Text
            textPosition = new Vector2(buttonSprite.Position.X + buttonSprite.Width / 2 + 3, buttonSprite.Position.Y + buttonSprite.Height / 4 - 4);

            font = game.Content.Load<SpriteFont>("scoreFont");
            // Offsets the text left by half its measured width.
            textPosition.X -= (font.MeasureString(text).X / 2);
            
        }        

        public void Update(GameTime gameTime)
        {
            
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            buttonSprite.Draw(spriteBatch);

            spriteBatch.DrawString(font, text, textPosition, color);
        }

        public void StartClicking()
        {
            buttonSprite.SetFrame(3);
        }
        public void EndClicking()
        {
            buttonSprite.SetFrame(1);
        }
        public void Highlight()
        {
            buttonSprite.SetFrame(2);
        }
        internal void UnHighlight()
        {
            buttonSprite.SetFrame(1);
        }

        internal void SetColor(Color color)
        {
            this.color = color;
        }

        /// <summary>
        /// Ideally, this should only ever shrink. Stretching may look bad.
        /// </summary>
        /// <param name="multiplier">Value ranging from 0 -> 1</param>
        public void ChangeWidth(float multiplier)
        {
            var origWidth = buttonSprite.Width;

            // Width halved from 200 gives toTake = 100, and the text then moves left by 20.
            var toTake = origWidth - (int)(multiplier * buttonSprite.Width); //take away only the difference between the newWidth from the original

            buttonSprite.Width = (int)(multiplier * buttonSprite.Width);

            textPosition.X -= toTake / 5;
        }
        /// <summary>
        /// Ideally, this should only ever shrink. Stretching may look bad.
        /// </summary>
        /// <param name="multiplier">Value ranging from 0 -> 1</param>
        public void ChangeHeight(float multiplier)
        {
            buttonSprite.Height = (int)(multiplier * buttonSprite.Height);
        }
        /// <summary>
        /// Vector is the top left corner of the button.
        /// </summary>
        internal void MoveTo(Vector2 location)
        {
            var subPos = textPosition - buttonSprite.Position;

            buttonSprite.Position = location;

            // Moves the text by the same amount as the button, so its offset from the button stays
            // the same.
            textPosition = location + subPos;
        }
    }
}
