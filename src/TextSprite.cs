using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace taldemex
{
    class TextSprite
    {
        SpriteFont font;
        public Color Color = new Color(220, 221, 222);
        public bool Visible = true;
        public string Text;
        public Vector2 Position;


        public TextSprite(SpriteFont font, string text, Vector2 position)
        {

            this.font = font;
            this.Text = text;
            this.Position = position;

        }


        public virtual void Update(GameTime gameTime)
        { }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(font, Text, Position, Color);
        }

        public void Center()
        {
            // The text must be set before this call.
            Position.X -= font.MeasureString(Text).X / 2;
            

        }

        public void RightJustify()
        {
            // Shifts left by the measured width of the current text, so the stored position
            // becomes the right edge.
            Position.X -= font.MeasureString(Text).X;
        }

        internal void CenterText()
        {
            Position.X -= font.MeasureString(Text).X / 2;
        }
    }
}
