/*
 * Builds a Level from one sheet image split into three side-by-side panels, where each pixel's
 * colour names a tile type. LoadLevel cuts out the panels, requires equal pixel counts, and sizes
 * the level from the backdrop. It then fills background tiles, drops and blocks in that order from
 * row-major pixel data. Afterwards it moves the level so the entrance sits inside a fixed screen
 * band, runs sparkle checks on the doors and gems, and adds the level to the zone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace taldemex
{
    class LevelLoader
    {
        GameManager game;
        ContentManager content;


        /// <summary>
        /// Keys are exact colours, and the three-argument Color constructor sets alpha to 255, so
        /// only fully opaque pixels can match.
        /// </summary>
        Dictionary<Color, BlockTypes> blockTypeDict;        //Because no switch statements...

        public LevelLoader(GameManager game, ContentManager content)
        {
            this.game = game;
            this.content = content;

            blockTypeDict = new Dictionary<Color, BlockTypes>()
            {
                {new Color(255, 100, 255), BlockTypes.Entrance},
                {new Color(0, 150, 255), BlockTypes.Exit},
                {new Color(5, 5, 5),BlockTypes.Blocker},
                {new Color(255, 0, 0), BlockTypes.RedBlock},
                {new Color(255, 150, 0), BlockTypes.OrangeBlock},
                {new Color(255, 255, 0),BlockTypes.YellowBlock},
                {new Color(0, 255, 0), BlockTypes.GreenBlock},
                {new Color(125, 125, 125),BlockTypes.BlackBlock},
                {new Color(150, 150, 150), BlockTypes.GrayBlock},
                {new Color(150, 0, 0),BlockTypes.RedGem},
                {new Color(150, 75, 0), BlockTypes.OrangeGem},
                {new Color(150, 150, 0), BlockTypes.YellowGem},
                {new Color(0, 150, 0),BlockTypes.GreenGem},
                {new Color(100, 100, 100), BlockTypes.BlackGem},
                {new Color(0, 0, 255), BlockTypes.BlueGem},
                {new Color(254, 0, 254), BlockTypes.PurpleGem},
                {new Color(200, 200, 200), BlockTypes.WhiteGem},
                {new Color(100, 255, 255), BlockTypes.DiamondGem},
                {new Color(25, 25, 25), BlockTypes.FakeBlocker},


                {new Color(255, 255, 255), BlockTypes.GrayBackground},
                {new Color(0, 150, 150), BlockTypes.GreenBackground},
                {new Color(75, 75, 0),BlockTypes.YellowBackground},
                {new Color(75, 0, 0), BlockTypes.OrangeBackground},
                {new Color(50, 0, 0),BlockTypes.RedBackground},
                {new Color(75, 75, 75), BlockTypes.BlackBackground},
                {new Color(150, 0, 255), BlockTypes.ExplosiveBlock },
                {new Color(175, 255, 100), BlockTypes.LightGreen }
            };      
        }
        /// <summary>
        /// The sheet is cut into three equal panels: blocks on the left, drops in the middle and
        /// the backdrop on the right. For a width of 96 they start at x 0, 32 and 64. Integer
        /// division drops leftovers, so a width of 100 gives panels of 33 starting at 0, 33 and 66,
        /// and the last column is never read.
        /// </summary>
        public void LoadLevel(Zone zone, Texture2D levelSheet)
        {

            Texture2D BackdropImage = SplitImage(game.GraphicsDevice, levelSheet,
                new Rectangle((levelSheet.Width / 3 * 2), 0, levelSheet.Width / 3, levelSheet.Height));
            Texture2D BlocksImage = SplitImage(game.GraphicsDevice, levelSheet,
                new Rectangle(0, 0, levelSheet.Width / 3, levelSheet.Height));
            Texture2D DropsImage = SplitImage(game.GraphicsDevice, levelSheet,
                new Rectangle((levelSheet.Width / 3), 0, levelSheet.Width / 3, levelSheet.Height));

            // The panels are passed as backdrop, drops and blocks, in a different order from their
            // place on the sheet.
            LoadLevel(zone, BackdropImage, DropsImage, BlocksImage);
            // The panels are read into the level above, so the GPU copies can go.
            BackdropImage.Dispose();
            BlocksImage.Dispose();
            DropsImage.Dispose();

        }
        void LoadLevel(Zone zone, Texture2D background, Texture2D drops, Texture2D blocks)
        {
            Level level = new Level(game, zone);
            // A fixed seed makes any later use of game.Seed give the same sequence each time a
            // level is built.
            game.Seed = new Random(101010);

            // Only pixel counts are compared, so a 10x20 panel and a 20x10 panel would pass.
            bool SameSize = CheckSize(background, drops) && CheckSize(drops, blocks);

            if (!SameSize)
            {
                throw new Exception("Tilemaps don't match.");
            }

            // The grid is sized from the backdrop alone; the size check above lets the other
            // panels fill the same cells.
            level.Initialize(background.Width, background.Height);

            // Background, drops and blocks are read in this order, so blocks are placed last.
            CreateBackground(background, level);
            ParseDrops(drops, level);
            GenerateBlocks(blocks, level);

            // Centering runs before the sparkle checks, and these checks look up blocks by the
            // moved sprite centres.
            LevelLoader.CenterLevel(level, Doors.Entrance);
            level.Entrance.CheckForSparkle(level.GetBlocks(level.Entrance.sprite.GetCenter, 0));
            level.Exit.CheckForSparkle(level.GetBlocks(level.Exit.sprite.GetCenter, 0));
            var pickups = level.Pickups;

            // GetLowerBound and GetUpperBound walk every cell of the two-dimensional pickups
            // array, and cells that hold no Gem are skipped.
            for (int x = pickups.GetLowerBound(0); x <= pickups.GetUpperBound(0); x++)
            {
                for (int y = pickups.GetLowerBound(1); y <= pickups.GetUpperBound(1); y++)
                {
                    var gem = pickups[x, y] as Gem;

                    if (gem != null)
                        gem.CheckForSparkle(level.GetBlocks(gem.sprite.GetCenter, 0));
                }
            }
            zone.Levels.Add(level);
            level.GetBlocks(level.Exit.sprite.Position, 1);
        }
        /// <summary>
        /// Move the level so the entrance or exit is right in the middle.
        /// </summary>
        public static void CenterLevel(Level level, Doors door)
        {
            // Each axis is clamped into a band by moving the whole level: x into 400 to 640 and y
            // into 200 to 350. A door at x 900 moves by -260 and ends at 640, and a door already
            // inside the band does not move.
            Door centerDoor;
            if(door == Doors.Entrance)
                centerDoor = level.Entrance;
            else
                centerDoor = level.Exit;

            if (centerDoor.sprite.Position.X > 640)
            {
                level.Move(new Vector2((640 - centerDoor.sprite.Position.X), 0));
            }
            // After the first shift the door is at 640, so this test fails and the two x branches
            // never both fire.
            if (centerDoor.sprite.Position.X < 400)
            {
                level.Move(new Vector2(400 - centerDoor.sprite.Position.X, 0));
            }
            if (centerDoor.sprite.Position.Y > 350)
            {
                level.Move(new Vector2(0, 350 - centerDoor.sprite.Position.Y));
            }
            if (centerDoor.sprite.Position.Y < 200)
            {
                level.Move(new Vector2(0, 200 - centerDoor.sprite.Position.Y));
            }
            
        }

        /// <summary>
        /// The texture data is one row-major array, so x and y are counted alongside i. With a
        /// width of 4, index 5 gives x 1 and y 1.
        /// </summary>
        void CreateBackground(Texture2D background, Level level)
        {
            var colorData = GetColors(background);

            int x = 0, y = 0;
            for (int i = 0; i <= colorData.Length - 1; i++)
            {
                // Pixels with zero alpha leave the cell empty. Other pixels must be in the colour
                // table or ColorToBlock throws.
                if (colorData[i].A > 0)
                {
                    level.AddBackground(new Tile(game, ColorToBlock(colorData[i]), new Vector2(x, y)));
                }

                x++;

                // The row wraps when x passes the last column, Width - 1.
                if (x > background.Width - 1)
                {
                    x = 0;
                    y++;
                }
            }
        }

        /// <summary>
        /// Each block is stored in the level's grid at its pixel coordinates, so one pixel is one
        /// cell.
        /// </summary>
        void GenerateBlocks(Texture2D blocks, Level level)
        {
            var colorData = GetColors(blocks);

            int x = 0, y = 0;
            for (int i = 0; i <= colorData.Length - 1; i++)            
            {
                if (colorData[i].A > 0)
                {
                    Block block = new Block(game, ColorToBlock(colorData[i]), new Vector2(x, y));
                    level.Blocks[x, y] = block;
                }
                
                x++;

                if (x > blocks.Width - 1)
                {
                    x = 0;
                    y++;
                }
            }
        }

        /// <summary>
        /// Drops are not built here; each type and cell is handed to level.ParseDrop.
        /// </summary>
        void ParseDrops(Texture2D drops, Level level)
        {
            var colorData = GetColors(drops);

            int x = 0, y = 0;
            for (int i = 0; i <= colorData.Length - 1; i++)            
            {
                if (colorData[i].A > 0)
                {
                    level.ParseDrop(ColorToBlock(colorData[i]), new Vector2(x, y));
                }
                x++;

                if (x > drops.Width - 1)
                {
                    x = 0;
                    y++;
                }
            }
        }
        //http://xbox.create.msdn.com/en-US/education/catalog/tutorial/using_images_part_2
        Texture2D SplitImage(GraphicsDevice graphics, Texture2D sourceImage, Rectangle sourceRectangle)
        {
            // Create a new texture
            Texture2D image = new Texture2D(graphics,
                sourceRectangle.Width,
                sourceRectangle.Height);

            // Extract the colour data from within the defined rectangle
            Color[] imageColorData = new Color[sourceRectangle.Width *
                sourceRectangle.Height];
            // GetData with a rectangle copies only that region into the array, in row-major order.
            sourceImage.GetData<Color>(0, sourceRectangle, imageColorData,
                0, imageColorData.Length);

            // Write the colour data to our new texture
            image.SetData<Color>(imageColorData);

            // Give the split image back to the programmer
            return image;
        }


        /// <summary>
        /// On a mismatch the texture names are written to the console before false is returned.
        /// LoadLevel then throws.
        /// </summary>
        bool CheckSize(Texture2D first, Texture2D second)
        {
            if (TextureLength(first) == TextureLength(second))
                return true;

            Console.WriteLine(first.Name + " and " + second.Name + " are a different length.");
            return false;
        }
        int TextureLength(Texture2D texture)
        {
            return texture.Width * texture.Height;
        }

        /// <summary>
        /// GetData fills the array in row-major order, which the three parsing loops rely on.
        /// </summary>
        Color[] GetColors(Texture2D texture)
        {
            var colorData = new Color[texture.Width * texture.Height];
            texture.GetData(colorData);
            return colorData;
        }

        /// <summary>
        /// Throws on any colour not found in the dictionary.
        /// </summary>
        BlockTypes ColorToBlock(Color color)
        {
            // The dictionary indexer throws KeyNotFoundException for a missing key. A
            // half-transparent red such as (255, 0, 0, 128) passes the alpha test in the loops but
            // fails here, because every key has alpha 255.
            return blockTypeDict[color];
        } 
    }
}
