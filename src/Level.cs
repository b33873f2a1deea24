/*
 * Keeps one playable level as three cell grids of equal size (blocks, pickups and background
 * tiles) plus lists of short-lived explosions, shockwaves and particles, together with an entrance
 * and an exit door. Loading must call Initialize first, then fill the grids through ParseDrop,
 * AddBackground and AddGem, then call FinishLoading. Every object is kept in screen coordinates,
 * so Move shifts them all and adds the shift to offset. FindArrayLocation subtracts that offset to
 * turn a screen position back into a grid cell. Drawing and collision only visit a window of cells
 * around a point.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace taldemex
{
    class Level
    {
        /// <summary>
        /// Texture drawn tinted black to cover screen areas outside the level's tiles.
        /// </summary>
        private Texture2D pixel;
        private Texture2D background;
        /// <summary>
        /// Blocks, Pickups and Tiles are indexed [x, y] by cell and are all allocated with the same
        /// size by Initialize.
        /// </summary>
        public Block[,] Blocks;
        public Pickup[,] Pickups;
        public Tile[,] Tiles;
        public List<Explosion> Explosions;
        public List<Shockwave> Shockwaves;
        private List<Particle> Particles;
        private GameManager game;
        public Door Entrance;
        public Door Exit;

        /// <summary>
        /// Total of every Move direction so far; FindArrayLocation subtracts it to map screen
        /// positions back to cells.
        /// </summary>
        private Vector2 offset;

        public int TotalGems;
        public Rectangle GameArea;
        public Rectangle ViewArea;

        public Level(GameManager game, Zone zone)
        {
            this.game = game;
            Explosions = new List<Explosion>();
            Particles = new List<Particle>();
            Shockwaves = new List<Shockwave>();
            offset = new Vector2();

            pixel = game.Content.Load<Texture2D>("Tiles/transparency");
        }

        public void SetBackground(Texture2D background)
        {
            this.background = background;
        }

        /// <summary>
        /// Turns a cell coordinate into pixels, then places a door or a gem there; any block type
        /// other than the two doors becomes a gem.
        /// </summary>
        public void ParseDrop(BlockTypes blockType, Vector2 position)
        {
            position *= CONSTANTS.BLOCK_SIZE;

            switch (blockType)
            {
                case BlockTypes.Entrance:
                    Entrance = new Door(game, Doors.Entrance, position);
                    break;
                case BlockTypes.Exit:
                    Exit = new Door(game, Doors.Exit, position);
                    break;
                default:
                    // The gem's cell comes from its sprite centre through FindArrayLocation, which
                    // subtracts offset, so this assumes no Move has happened yet and that the cell
                    // lies inside Pickups.
                    Gem newGem = new Gem(game, blockType, position);
                    Point pointLocation = FindArrayLocation(newGem.sprite.GetCenter);
                    Pickups[pointLocation.X, pointLocation.Y] = newGem;
                    break;
            }
        }

        public void SetTotalGems()
        {
            TotalGems = GetIdleGemCount();
        }

        /// <summary>
        /// Needs Entrance and Exit to be set, since both are updated without a null check.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            Entrance.Update(gameTime);
            Exit.Update(gameTime);

            foreach (var block in Blocks)
                if (block != null)
                    block.Update(gameTime);

            // Walks backwards so RemoveAt does not shift a later, unvisited particle into the
            // index just checked.
            for (int i = Particles.Count - 1; i >= 0; i--)
            {
                Particles[i].Update(gameTime);

                if (!Particles[i].Active)
                    Particles.RemoveAt(i);
            }

            for (int i = Explosions.Count - 1; i >= 0; i--)
            {
                Explosions[i].Update(gameTime);
                if (!Explosions[i].Active)
                    Explosions.RemoveAt(i);
            }

            // Inactive pickups are cleared from the grid here, which then stops drawing them and
            // removes them from the gem counts.
            for (int x = 0; x <= Pickups.GetLength(0) - 1; x++)
                for (int y = 0; y <= Pickups.GetLength(1) - 1; y++)
                {
                    Pickup p = Pickups[x, y];
                    if (p != null)
                        if (!p.Active)
                            Pickups[x, y] = null;
                }

            // Shockwaves are updated but not removed here; ClearShockwaves replaces the whole
            // list.
            for (int i = Shockwaves.Count - 1; i >= 0; i--)
                Shockwaves[i].Update(gameTime);
        }

        /// <summary>
        /// The order of the calls sets the layering: tiles at the back, then pickups and blocks,
        /// then effects, then the doors on top.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            // Draws only the grid cells within 12 cells of the screen centre, as found by
            // GetTiles, rather than the whole grid.
            foreach (var tile in GetTiles(new Vector2(game.ScreenArea.Center.X, game.ScreenArea.Center.Y), 12))
                tile.Draw(spriteBatch);

            foreach (var pickup in GetPickups(new Vector2(game.ScreenArea.Center.X, game.ScreenArea.Center.Y), 12))
                pickup.Draw(spriteBatch);
            foreach (var block in GetBlocks(new Vector2(game.ScreenArea.Center.X, game.ScreenArea.Center.Y), 12))
                block.Draw(spriteBatch);

            foreach (var explosion in Explosions)
                explosion.Draw(spriteBatch);

            foreach (var particle in Particles)
                particle.Draw(spriteBatch);

            foreach (var shockwave in Shockwaves)
                shockwave.Draw(spriteBatch);

            Entrance.Draw(spriteBatch);
            Exit.Draw(spriteBatch);

            // Tiles[0, 0] and the last tile must exist, because their sprites mark the level's
            // edges on screen.
            Tile upperLeft = Tiles[0, 0];
            Tile lowerRight = Tiles[Tiles.GetLength(0) - 1, Tiles.GetLength(1) - 1];

            // Each of the four bars covers the screen strip beyond one edge of the level, so
            // nothing outside the tile grid shows through.
            if (upperLeft.sprite.Position.X > 0)
                spriteBatch.Draw(pixel, new Rectangle(0, 0, (int)upperLeft.sprite.Position.X, CONSTANTS.SCREEN_HEIGHT), Color.Black);

            if (upperLeft.sprite.Position.Y > 0)
                spriteBatch.Draw(pixel, new Rectangle(0, 0, CONSTANTS.SCREEN_WIDTH, (int)upperLeft.sprite.Position.Y), Color.Black);

            if (lowerRight.sprite.DrawRectangle.Right < CONSTANTS.SCREEN_WIDTH)
            {
                int w = CONSTANTS.SCREEN_WIDTH - lowerRight.sprite.DrawRectangle.Right;
                spriteBatch.Draw(pixel, new Rectangle(lowerRight.sprite.DrawRectangle.Right, 0, w, CONSTANTS.SCREEN_HEIGHT), Color.Black);
            }

            if (lowerRight.sprite.DrawRectangle.Bottom < CONSTANTS.SCREEN_HEIGHT)
            {
                int h = CONSTANTS.SCREEN_HEIGHT - lowerRight.sprite.DrawRectangle.Bottom;
                spriteBatch.Draw(pixel, new Rectangle(0, lowerRight.sprite.DrawRectangle.Bottom, CONSTANTS.SCREEN_WIDTH, h), Color.Black);
            }
        }

        public void DrawUI(SpriteBatch spriteBatch)
        {
            // The foreach casts each pickup to Gem, so every pickup within 10 cells of the screen
            // centre must be a Gem.
            foreach (Gem gem in GetPickups(new Vector2(game.ScreenArea.Center.X, game.ScreenArea.Center.Y), 10))
                gem.DrawUI(spriteBatch);
        }

        /// <summary>
        /// Puts the tile in the grid cell under its centre, mapped through FindArrayLocation.
        /// </summary>
        internal void AddBackground(Tile tile)
        {
            Point pointLocation = FindArrayLocation(tile.Center);
            Tiles[pointLocation.X, pointLocation.Y] = tile;
        }

        /// <summary>
        /// Moves every object in the level, and the creature's floaters, by the same amount, so
        /// that they keep their places relative to the grid while offset keeps their screen
        /// positions in step with the cells.
        /// </summary>
        internal void Move(Vector2 direction)
        {
            offset += direction;

            foreach (var floater in game.creature.Floaters)
                floater.Move(direction);


            foreach (var tile in Tiles)
                if (tile != null)
                    tile.Move(direction);

            foreach (var block in Blocks)
                if (block != null)
                    block.Move(direction);

            foreach (var pickup in Pickups)
                if (pickup != null)
                    pickup.Move(direction);

            foreach (var particle in Particles)
                particle.Move(direction);

            foreach (var shockwave in Shockwaves)
                shockwave.Move(direction);

            foreach (var explosion in Explosions)
                explosion.Move(direction);

            Entrance.Move(direction);
            Exit.Move(direction);
        }

        /// <summary>
        /// Only explosive blocks get their bomb back; other block types are left alone.
        /// </summary>
        public void ResetExplosions()
        {
            foreach (var block in Blocks)
                if (block != null)
                    if (block.BlockType == BlockTypes.ExplosiveBlock)
                        block.RegenerateBomb();
        }

        public void LeaveLevel(Doors door)
        {
            game.Leave(door);
        }

        internal void DisableEntrance()
        {
            Entrance.sprite.Visible = false;
            Entrance.Open = false;
        }

        internal void ChangeExitToStar()
        {
            Exit.MakeStar(this.game);
        }

        internal void ClearShockwaves()
        {
            Shockwaves = new List<Shockwave>();
        }

        /// <summary>
        /// Counts gems whose Active flag is still set. The cast needs every pickup to be a Gem,
        /// while an empty cell simply gives null.
        /// </summary>
        internal int GetGemCounts()
        {
            int count = 0;

            foreach (var pickup in Pickups)
            {
                Gem gem = (Gem)pickup;
                if (gem != null)
                    if (gem.Active)
                        count++;
            }

            return count;
        }

        /// <summary>
        /// Counts gems not yet picked up, which can differ from the Active count in GetGemCounts.
        /// </summary>
        internal int GetGemCount()
        {
            int count = 0;

            foreach (var pickup in Pickups)
            {
                Gem gem = (Gem)pickup;
                if (gem != null)
                    if (!gem.PickedUp)
                        count++;
            }

            return count;
        }

        internal void AddExplosion(Vector2 position)
        {
            Explosions.Add(new Explosion(game, position));
        }

        /// <summary>
        /// Random.Next(3, 10) gives 3 to 9, and the loop runs down to 0 inclusive, so it adds one
        /// more particle than that: a draw of 3 adds 4 particles and a draw of 9 adds 10.
        /// </summary>
        public void AddParticles(Point location, int particleOffset)
        {
            for (int i = game.Random.Next(3, 10); i >= 0; i--)
                Particles.Add(new Particle(game, particleOffset, location));
        }

        internal void AddGem(Gem gem)
        {
            Point pointLocation = FindArrayLocation(gem.sprite.GetCenter);
            Pickups[pointLocation.X, pointLocation.Y] = gem;
        }

        /// <summary>
        /// Allocates all three grids with the same size and throws away any earlier contents. It
        /// must run before any method that indexes a grid.
        /// </summary>
        internal void Initialize(int width, int height)
        {
            Blocks = new Block[width, height];
            Tiles = new Tile[width, height];
            Pickups = new Pickup[width, height];
        }

        /// <summary>
        /// Returns the non-null tiles in a square of cells, (2 * radius + 1) per side, around the
        /// cell under center, clamped to the grid. A radius of 12 gives up to 25 by 25 cells. If
        /// center maps far outside the grid, for example to column -20 with radius 12, then left
        /// becomes 0 but right is -8, and the list is empty.
        /// </summary>
        public List<Tile> GetTiles(Vector2 center, int radius)
        {
            List<Tile> t = new List<Tile>();

            Point arrayPosition = FindArrayLocation(center);

            int left = arrayPosition.X - radius;
            int right = arrayPosition.X + radius;
            int top = arrayPosition.Y - radius;
            int bottom = arrayPosition.Y + radius;

            if (left < 0) left = 0;
            if (top < 0) top = 0;
            if (right > Tiles.GetLength(0) - 1) right = Tiles.GetLength(0) - 1;
            if (bottom > Tiles.GetLength(1) - 1) bottom = Tiles.GetLength(1) - 1;

            for (int x = left; x <= right; x++)
                for (int y = top; y <= bottom; y++)
                {
                    Tile tile = Tiles[x, y];
                    if (tile != null)
                        t.Add(tile);
                }

            return t;
        }

        /// <summary>
        /// Same square window and clamping as GetTiles, read from Blocks.
        /// </summary>
        public List<Block> GetBlocks(Vector2 center, int radius)
        {
            List<Block> t = new List<Block>();

            Point arrayPosition = FindArrayLocation(center);

            int left = arrayPosition.X - radius;
            int right = arrayPosition.X + radius;
            int top = arrayPosition.Y - radius;
            int bottom = arrayPosition.Y + radius;

            if (left < 0) left = 0;
            if (top < 0) top = 0;
            if (right > Blocks.GetLength(0) - 1) right = Blocks.GetLength(0) - 1;
            if (bottom > Blocks.GetLength(1) - 1) bottom = Blocks.GetLength(1) - 1;

            for (int x = left; x <= right; x++)
                for (int y = top; y <= bottom; y++)
                {
                    Block block = Blocks[x, y];
                    if (block != null)
                        t.Add(block);
                }

            return t;
        }

        /// <summary>
        /// Same square window and clamping as GetTiles, read from Pickups.
        /// </summary>
        public List<Pickup> GetPickups(Vector2 center, int radius)
        {
            List<Pickup> t = new List<Pickup>();

            Point arrayPosition = FindArrayLocation(center);

            int left = arrayPosition.X - radius;
            int right = arrayPosition.X + radius;
            int top = arrayPosition.Y - radius;
            int bottom = arrayPosition.Y + radius;

            if (left < 0) left = 0;
            if (top < 0) top = 0;
            if (right > Pickups.GetLength(0) - 1) right = Pickups.GetLength(0) - 1;
            if (bottom > Pickups.GetLength(1) - 1) bottom = Pickups.GetLength(1) - 1;

            for (int x = left; x <= right; x++)
                for (int y = top; y <= bottom; y++)
                {
                    Pickup pickup = Pickups[x, y];
                    if (pickup != null)
                        t.Add(pickup);
                }

            return t;
        }
        /// <summary>
        /// The cast to int truncates toward zero. For example, with a block size of 32, an offset
        /// of (-64, 0) and a position of (100, 40), the result is ((100 + 64) / 32, 40 / 32) = (5,
        /// 1). A value between -BLOCK_SIZE and 0 still maps to index 0.
        /// </summary>
        private Point FindArrayLocation(Vector2 position)
        {
            return new Point((int)((position.X - offset.X) / CONSTANTS.BLOCK_SIZE), (int)((position.Y - offset.Y) / CONSTANTS.BLOCK_SIZE));
        }

        /// <summary>
        /// Passes the regenerate flag through to every block's StopExplosion.
        /// </summary>
        internal void StopSFX(bool regenerate)
        {
            foreach (var block in Blocks)
                if (block != null)
                    block.StopExplosion(regenerate);
        }

        /// <summary>
        /// Counts idle gems; SetTotalGems uses this count as TotalGems.
        /// </summary>
        internal int GetIdleGemCount()
        {
            int count = 0;

            foreach (var pickup in Pickups)
            {
                Gem gem = (Gem)pickup;
                if (gem != null)
                    if (gem.IsIdle)
                        count++;
            }

            return count;
        }

        /// <summary>
        /// Collects solid block rectangles from the 3 by 3 cells around the cell where the creature
        /// was on the last frame.
        /// </summary>
        internal List<Rectangle> GetCollisionRectangles()
        {
            Point point = FindArrayLocation(game.creature.LastFramePosition);
            Block[] blocks = CreateBlockArrayForCollisions(ref point);
            return ConvertBlockArrayToRectangleList(ref blocks);
        }

        /// <summary>
        /// The slot counter advances for every visited cell, solid or not, with x in the outer
        /// loop. In an unclamped window, the slots are 0, 1, 2 for the left column (top, middle,
        /// bottom), 3, 4, 5 for the middle column and 6, 7, 8 for the right column. Slots with no
        /// solid block stay null.
        /// </summary>
        private Block[] CreateBlockArrayForCollisions(ref Point point)
        {
            Block[] blocks = new Block[9];
            int left = point.X - 1;
            int right = point.X + 1;
            int top = point.Y - 1;
            int bottom = point.Y + 1;

            if (left < 0) left = 0;
            if (top < 0) top = 0;
            if (right > Blocks.GetLength(0) - 1) right = Blocks.GetLength(0) - 1;
            if (bottom > Blocks.GetLength(1) - 1) bottom = Blocks.GetLength(1) - 1;

            int counter = 0;
            for (int x = left; x <= right; x++)
                for (int y = top; y <= bottom; y++)
                {
                    Block block = Blocks[x, y];
                    if (block != null)
                        if (block.Solid)
                            blocks[counter] = block;
                    counter++;
                }


            return blocks;
        }

        /// <summary>
        /// Copies each present block's HitRectangle into the slot of the same index; an empty slot
        /// stays Rectangle.Empty.
        /// </summary>
        private List<Rectangle> ConvertBlockArrayToRectangleList(ref Block[] blocks)
        {
            List<Rectangle> rectangles = new List<Rectangle>();
            Rectangle[] hardcodedBlocks = new Rectangle[9];

            for (int i = 0; i <= 8; i++)
                if (blocks[i] != null)
                    hardcodedBlocks[i] = blocks[i].HitRectangle;

            // Each of the four checks fills an empty corner when both cells next to it along the
            // edges are solid, so the set closes the diagonal notch between them. For example,
            // around cell (5, 7): if (4, 7) in slot 1 and (5, 6) in slot 3 are solid but (4, 6) in
            // slot 0 is not, slot 0 gets a full block one BLOCK_SIZE above slot 1's hit rectangle.
            if (hardcodedBlocks[0] == Rectangle.Empty)
            {
                if (hardcodedBlocks[1] != Rectangle.Empty && hardcodedBlocks[3] != Rectangle.Empty)
                {
                    hardcodedBlocks[0] = new Rectangle(hardcodedBlocks[1].X, hardcodedBlocks[1].Y - CONSTANTS.BLOCK_SIZE, CONSTANTS.BLOCK_SIZE, CONSTANTS.BLOCK_SIZE);
                }
            }
            if (hardcodedBlocks[2] == Rectangle.Empty)
            {
                if (hardcodedBlocks[1] != Rectangle.Empty && hardcodedBlocks[5] != Rectangle.Empty)
                {
                    hardcodedBlocks[2] = new Rectangle(hardcodedBlocks[1].X, hardcodedBlocks[1].Y + CONSTANTS.BLOCK_SIZE, CONSTANTS.BLOCK_SIZE, CONSTANTS.BLOCK_SIZE);
                }
            }
            if (hardcodedBlocks[8] == Rectangle.Empty)
            {
                if (hardcodedBlocks[5] != Rectangle.Empty && hardcodedBlocks[7] != Rectangle.Empty)
                {
                    hardcodedBlocks[8] = new Rectangle(hardcodedBlocks[7].X, hardcodedBlocks[7].Y + CONSTANTS.BLOCK_SIZE, CONSTANTS.BLOCK_SIZE, CONSTANTS.BLOCK_SIZE);
                }
            }
            if (hardcodedBlocks[6] == Rectangle.Empty)
            {
                if (hardcodedBlocks[3] != Rectangle.Empty && hardcodedBlocks[7] != Rectangle.Empty)
                {
                    hardcodedBlocks[6] = new Rectangle(hardcodedBlocks[7].X, hardcodedBlocks[7].Y - CONSTANTS.BLOCK_SIZE, CONSTANTS.BLOCK_SIZE, CONSTANTS.BLOCK_SIZE);
                }
            }

            // Only slots that are not Rectangle.Empty go into the returned list, so it can have
            // zero to nine rectangles.
            foreach (var r in hardcodedBlocks)
                if (r != Rectangle.Empty)
                    rectangles.Add(r);

            return rectangles;
        }

        /// <summary>
        /// Must run after the tile grid is allocated; it fixes the level and view rectangles and
        /// counts the starting gems.
        /// </summary>
        public void FinishLoading()
        {
            // GameArea does not include the scroll offset.
            GameArea = new Rectangle(0, 0, Tiles.GetLength(0) * CONSTANTS.BLOCK_SIZE, Tiles.GetLength(1) * CONSTANTS.BLOCK_SIZE);
            ViewArea = new Rectangle(0, 0, CONSTANTS.SCREEN_WIDTH, CONSTANTS.SCREEN_HEIGHT);
            SetTotalGems();
        }

        /// <summary>
        /// Unloads every grid and list, then sets each to null, so the level cannot be updated or
        /// drawn afterwards.
        /// </summary>
        internal void Unload()
        {
            game = null;

            foreach (var tile in Tiles)
                if (tile != null)
                    tile.Unload();
            Tiles = null;

            foreach (var block in Blocks)
                if (block != null)
                    block.Unload();
            Blocks = null;

            foreach (var particle in Particles)
                particle.Unload();
            Particles = null;

            foreach (var pickup in Pickups)
                if (pickup != null)
                    pickup.Unload();
            Pickups = null;

            foreach (var shockwave in Shockwaves)
                shockwave.Unload();
            Shockwaves = null;

            foreach (var explosion in Explosions)
                explosion.Unload();
            Explosions = null;
        }

        /// <summary>
        /// Pauses explosion sounds on the blocks first, then on the active explosions;
        /// ResumeExplosionSounds resumes them in the same order.
        /// </summary>
        internal void PauseExplosionSounds()
        {
            foreach (var block in Blocks)
                if (block != null)
                    block.PauseExplosionSound();

            foreach (var explosion in Explosions)
                if (explosion != null)
                    explosion.PauseExplosionSound();
        }

        internal void ResumeExplosionSounds()
        {
            foreach (var block in Blocks)
                if (block != null)
                    block.ResumeExplosionSound();

            foreach (var explosion in Explosions)
                if (explosion != null)
                    explosion.ResumeExplosionSound();
        }
    }
}
