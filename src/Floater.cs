/*
 * Shows a sprite, a text or both that start at the creature's center and rise for one second
 * before they stop drawing. Update moves the position upward at speed pixels per second and copies
 * it into whichever sprites are present, and Move lets the caller shift the position along with
 * the scene. Either sprite may be null.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace taldemex
{
    class Floater
    {

        public Sprite Sprite;
        public TextSprite TextSprite;
        Vector2 position;
        GameManager game;
        public bool Active = true;
        /// <summary>
        /// Pixels per second upward; at 60 frames per second each frame moves 1.5 pixels, about 90
        /// over the full second.
        /// </summary>
        float speed = 90f;
        private float timer = 1;

        public Floater(GameManager game, Sprite sprite, TextSprite textSprite)
        {
            this.game = game;
            this.Sprite = sprite;
            this.TextSprite = textSprite;
            if (TextSprite != null)
            {
                this.TextSprite.Color = new Color(210, 210, 210);
            }
            this.position = game.creature.Center;
        }

        public void Move(Vector2 direction)
        {
            this.position += direction;
        }

        public void Update(GameTime gameTime)
        {
            if (Active)
            {
                timer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                // The frame that ends the timer still moves the sprites once more; after that
                // Update and Draw do nothing.
                if (timer <= 0) { Active = false; }
                position.Y -= speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (this.Sprite != null)
                    this.Sprite.Position = position;
                if (this.TextSprite != null)
                    this.TextSprite.Position = position;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (Active)
            {
                if (this.Sprite!=null)
                    this.Sprite.Draw(spriteBatch);
                if (this.TextSprite != null)
                    this.TextSprite.Draw(spriteBatch);
            }
        }
    }

}
