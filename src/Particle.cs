/*
 * A short-lived particle with random size, spin, heading and speed that drifts and rotates on each
 * Update until its lifespan runs out and Active turns false.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;

namespace taldemex
{
    class Particle
    {
        float lifespan;

        Sprite sprite;

        float rotationDirection;

        Vector2 direction;

        public bool Active = true;
        float speed = 5;

        public Particle(GameManager game, int spriteOffset, Point point)
        {
            Vector2 position = new Vector2(point.X, point.Y);

            sprite = new Sprite(game.Content.Load<Texture2D>("Tiles/Particle"), position);

            sprite.SetNumberOfHorizontalFrames(7);
            // The source rectangle's X is set directly after the frame count, so spriteOffset
            // picks the horizontal slice in texture pixels.
            sprite.SourceRectangle.X = spriteOffset;
            // Next(1, 5) yields 1 to 4, so the scale is 0.1 to 0.4 of the frame size and the
            // lifespan is 0.1 to 0.4 seconds.
            float size = game.Random.Next(1, 5);
            size /= 10;
            sprite.Width = (int)(sprite.Width * size);
            sprite.Height = (int)(sprite.Height * size);
            lifespan = game.Random.Next(1, 5);
            lifespan *= .1f;

            // ccw
            rotationDirection = game.Random.Next(0, 10);
            rotationDirection -= 5;
            rotationDirection *= .1f;

            float angle = (float)game.Random.NextDouble() * MathHelper.TwoPi;
            // Y is negated because screen Y grows downward, which makes the angle run
            // counterclockwise on screen.
            direction = new Vector2((float)Math.Cos(angle), -(float)Math.Sin(angle));


            sprite.LayerDepth = 1;

            // Speed is 0 to 1.9 pixels per update. Movement is applied per frame and is not scaled
            // by elapsed time.
            speed = game.Random.Next(0, 20);
            speed *= .1f;



        }


        public void Update(GameTime gameTime)
        {
            lifespan -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (lifespan <= 0)
            {
                Active = false;
            }

            sprite.Position += direction * speed;
            sprite.Rotation += rotationDirection;
            
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            sprite.Draw(spriteBatch);
        }

        internal void Move(Vector2 direction)
        {
            sprite.Position += direction;
        }

        internal void Unload()
        {
        }
    }
}
