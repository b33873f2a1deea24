/*
 * Wraps a texture with position, size, rotation and layer depth, and draws it with SpriteBatch. A
 * texture can be a horizontal or vertical strip of equal frames: the SetNumberOf methods shrink
 * the size and source rectangle to one frame, and SetFrame slides the source rectangle to a
 * 1-based frame. Draw rotates around the sprite's middle, while DrawWithoutCentering uses Origin
 * as it stands.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace taldemex
{
    class Sprite
    {
        public Texture2D texture;
        public Vector2 Position;
        public int Width, FrameWidth;
        public int FrameHeight, Height;
        public float Rotation;
        public SpriteEffects SpriteEffect = SpriteEffects.None;
        public float LayerDepth;
        public Rectangle SourceRectangle;
        /// <summary>
        /// Position is truncated to whole pixels; the size is the frame size, or the scaled size
        /// after Scale.
        /// </summary>
        public Rectangle DrawRectangle
        {
            get
            {
                return new Rectangle((int)this.Position.X, (int)Position.Y, this.Width, Height);
            }
        }

        public Vector2 Origin = Vector2.Zero;
        public Color Color = Color.White;
        public bool Visible = true;

        public Sprite(Texture2D texture, Vector2 position)
        {
            this.texture = texture;
            Position = position;
            Width = texture.Width;
            FrameWidth = Width;
            Height = texture.Height;
            FrameHeight = Height;
            SourceRectangle = new Rectangle(0, 0, FrameWidth, Height);
        }

        public virtual void Update(GameTime gameTime)
        {

        }

        /// <summary>
        /// The destination is moved by half its size and Origin is set to half the size, so the
        /// sprite turns about its middle while, unrotated, it still covers Position to Position
        /// plus size. Origin stays changed, which also affects a later DrawWithoutCentering.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            Rectangle rect = DrawRectangle;
            rect.X = rect.X + rect.Width / 2;
            rect.Y = rect.Y + rect.Height / 2;
            Origin = new Vector2(rect.Width / 2, rect.Height / 2);
            if (Visible)
                spriteBatch.Draw(
                    texture,
                    rect,
                    SourceRectangle,
                    Color,
                    Rotation,
                    Origin,
                    SpriteEffect,
                    LayerDepth
                    );
        }

        public virtual void DrawWithoutCentering(SpriteBatch spriteBatch)
        {
            if (Visible)
                spriteBatch.Draw(
                    texture,
                    DrawRectangle,
                    SourceRectangle,
                    Color,
                    Rotation,
                    Origin,
                    SpriteEffect,
                    LayerDepth
                    );
        }

        /// <summary>
        /// Moves Position back by half the size so the old position becomes the middle.
        /// </summary>
        public void Center(bool horizontal, bool vertical)
        {
            if (horizontal)
            {
                Position.X -= Width / 2;
            }
            if (vertical)
            {
                Position.Y -= Height / 2;
            }
        }

        /// <summary>
        /// Integer division: a 160-pixel texture with 4 frames gives 40-pixel frames, and leftover
        /// pixels are never shown.
        /// </summary>
        internal void SetNumberOfHorizontalFrames(int frames)
        {
            this.Width = texture.Width / frames;
            this.SourceRectangle.Width = Width;
            this.FrameWidth = Width;
        }

        internal void SetNumberOfVerticalFrames(int frames)
        {
            this.Height = texture.Height / frames;
            this.SourceRectangle.Height = Height;

            this.FrameHeight = Height;
        }

        /// <summary>
        /// 1-based: frame 3 of 40-pixel frames starts at X = 80.
        /// </summary>
        internal void SetFrame(int frame)
        {
            this.SourceRectangle.X = (frame - 1) * FrameWidth;
        }

        public Vector2 GetCenter
        {
            get
            {
                return new Vector2(Position.X + (Width / 2), Position.Y + (Height / 2));
            }
        }

        /// <summary>
        /// Changes only the drawn size; the source rectangle and frame size keep the texture's
        /// pixels, and the results are truncated.
        /// </summary>
        public void Scale(float scale)
        {
            Width = (int)(Width * scale);
            Height = (int)(Height * scale);
        }
    }
}
