/*
 * A Button that uses the smaller button texture: the constructor repeats the base layout against
 * the new sprite, then moves the text 5 px right and 7 px up.
 */
using Microsoft.Xna.Framework.Graphics;

namespace taldemex
{
    class ExitButton : Button
    {
        public ExitButton(GameManager game, Microsoft.Xna.Framework.Vector2 position, string Text) : base(game, position, Text)
        {
            //Button
            buttonSprite = new Sprite(game.Content.Load<Texture2D>("UI/Button_Small"), position);
            buttonSprite.SetNumberOfHorizontalFrames(3);

            //Text
            textPosition = new Microsoft.Xna.Framework.Vector2(buttonSprite.Position.X + buttonSprite.Width / 2 +3, buttonSprite.Position.Y + buttonSprite.Height / 4 -4);

            // text was already stored by the base constructor, so it holds the Text argument.
            font = game.Content.Load<SpriteFont>("scoreFont");
            textPosition.X -= (font.MeasureString(text).X / 2);

            textPosition.X += 5;
            textPosition.Y -= 7;
        }
    }
}
