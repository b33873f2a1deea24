/*
 * Represents one background cell of a level: a texture chosen by block type and given a random
 * multiple of a quarter turn, with a second sprite laid over it to darken the cell. The overlay
 * follows a dark, gray, light visibility state that starts dark. Uncover sets it to light, and the
 * next Draw drops it back to gray, so a cell stays fully lit only while Uncover keeps being
 * called.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace taldemex
{
    class Tile
    {
        public bool Covered;

        public Sprite sprite;

        Sprite transparency;

        Visibility visibility;

        public Vector2 Center
        {
            get
            {
                return new Vector2(sprite.Position.X + sprite.Width/2, sprite.Position.Y + sprite.Height/2);
            }
        }


        public Rectangle HitRectangle
        {
            get
            {
                return sprite.DrawRectangle;
            }
        }

        Color grayColor = new Color(0, 0, 0, 100);
        /// <summary>
        /// Built from RGB only, so its alpha is 255 and the dark overlay is fully opaque, while
        /// grayColor's alpha of 100 only dims.
        /// </summary>
        Color blackColor = new Color(Color.Black.R, Color.Black.G, Color.Black.B);

        public Tile(GameManager game, BlockTypes blockType, Vector2 location)
        {
            string spriteName;
            int spriteFrames = 1;

            // Grid coordinates are turned into pixels here; the log message below divides by BLOCK_SIZE
            // to get the grid cell back.
            location *= CONSTANTS.BLOCK_SIZE;

            switch (blockType)
            {
                case BlockTypes.GrayBackground:
                    spriteName = "Tiles/Background_Rock";
                    break;
                case BlockTypes.GreenBackground:
                    spriteName = "Tiles/Background_Mossy";
                    break;
                case BlockTypes.YellowBackground:
                    spriteName = "Tiles/Background_Dirt";
                    break;
                case BlockTypes.RedBackground:
                    spriteName = "Tiles/Background_Lava";
                    break;
                case BlockTypes.OrangeBackground:
                    spriteName = "Tiles/Background_Mineral";
                    break;
                case BlockTypes.BlackBackground:
                    spriteName = "Tiles/Background_Obsidian";
                    break;
                default:
                    Console.WriteLine("Couldn't find case for BlockTypes " + blockType + " in constructor for Tile at location " + (location / CONSTANTS.BLOCK_SIZE));
                    // Unknown block types are logged with their grid cell and fall back to a test
                    // texture instead of throwing.
                    spriteName = "testBLock";
                    break; 
            }

            sprite = new Sprite(game.Content.Load<Texture2D>(spriteName), location);
            sprite.SetNumberOfHorizontalFrames(spriteFrames);

            transparency = new Sprite(game.Content.Load<Texture2D>("Tiles/transparency"), location);
            transparency.LayerDepth = .9f;
            // The overlay is forced to one block square regardless of its texture size.
            transparency.Width = CONSTANTS.BLOCK_SIZE;
            transparency.Height = CONSTANTS.BLOCK_SIZE;

            // One of four rotations is picked by game.Seed: none, half a turn, or a quarter turn
            // either way.
            float[] angles = new float[] { 0, (float)Math.PI, -(float)Math.PI / 2f, (float)Math.PI / 2f };

            sprite.Rotation = angles[game.Seed.Next(angles.Length)];
            // Under the FrontToBack batch in Gameplay.Draw, this low depth puts the tile below its
            // overlay at .9.
            sprite.LayerDepth = .05f;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            sprite.Draw(spriteBatch);
            switch (visibility)
            {
                case Visibility.dark: transparency.Color = blackColor; transparency.Draw(spriteBatch); break;
                case Visibility.gray: transparency.Color = grayColor; transparency.Draw(spriteBatch); break;
                // A light cell draws no overlay this frame and reverts to gray for the next one.
                case Visibility.light: 
                    visibility = Visibility.gray; 
                    break;
            }
        }

        internal void Move(Vector2 direction)
        {
            // Both sprites move together so the overlay stays aligned over the tile.
            sprite.Position += direction;
            transparency.Position += direction;
        }

        internal void Uncover()
        {
            visibility = Visibility.light;
        }


        enum Visibility
        {
            dark,
            gray,
            light
        }

        internal void Unload()
        {
            transparency = null;
            sprite = null;
        }
    }
}
