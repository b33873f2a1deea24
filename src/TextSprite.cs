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
            // MeasureString returns width and height, and Length() is the length of that vector,
            // so the shift grows a little with the line height too. The text must be set before
            // this call.
            Position.X -= (float)font.MeasureString(Text).Length() / 2;
            

        }

        public void RightJustify()
        {
            // Shifts left by the measured length of the current text, so the stored position
            // becomes the right edge.
            Position.X -= (float)font.MeasureString(Text).Length();
        }

        internal void CenterText()
        {
            Position.X -= (float)font.MeasureString(Text).Length() / 2;
        }
    }
}
