/*
 * A wave fired in the creature's facing direction that travels at a fixed speed until it has used
 * up its distance budget. Each active update moves it and damages each solid block it overlaps, at
 * most once per block. It also hides fake blockers it touches, uncovers nearby tiles it overlaps
 * and advances its looping three-frame animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;

namespace taldemex
{
    class Shockwave
    {
        GameManager game;
        Creature creature;

        public Sprite sprite;
        Animation animation;

        public bool Active = true;

        // motion
        float speed = 700;
        Vector2 velocity = new Vector2();
        /// <summary>
        /// Remaining travel in pixels. At 700 px/s the wave lasts about 290 / 700 ≈ 0.41 s.
        /// </summary>
        float maxDistance = 290;
        float damage;
        /// <summary>
        /// This field is the one read in Update. In the constructor, the parameter of the same name
        /// shadows it, so hits are scaled by both values.
        /// </summary>
        float damageMultiplier = .8f;
        float sizeMultiplier = 1f;

        List<Block> damagedBlocks;
        int rank;


        public Shockwave(GameManager game, Creature creature, Point origin, float damageMultiplier)
        {
            this.game = game;
            this.creature = creature;

            // Example: a creature damage of 50 and a multiplier of 1.5 give 75 here, and each hit
            // in Update then deals (int)(75 * 0.8) = 60.
            damage = (int)(creature.damage * damageMultiplier);

            sprite = new Sprite(game.Content.Load<Texture2D>("Character/Shockwave"), new Vector2(origin.X, origin.Y));
            sprite.SetNumberOfHorizontalFrames(3);
            sprite.Width = (int)(sprite.Width * sizeMultiplier);
            sprite.Height = (int)(sprite.Width * sizeMultiplier);

            // Unit vector from the creature's rotation, later scaled by speed and elapsed time.
            velocity = new Vector2((float)Math.Cos(creature.sprite.Rotation), (float)Math.Sin(creature.sprite.Rotation));

            sprite.Rotation = creature.sprite.Rotation;

            sprite.LayerDepth = 1;

            sprite.Position.X -= sprite.Width / 2;
            sprite.Position.Y -= sprite.Height / 2;

            animation = new Animation(new int[] { 1, 2, 3 }, .1f, true);


            // no double damage
            damagedBlocks = new List<Block>();
            rank = creature.rank;

            game.PlayCue("Shockwave");
        }


        public void Update(GameTime gameTime)
        {
            if (Active)
            {
                Vector2 movement = velocity * speed * (float)gameTime.ElapsedGameTime.TotalSeconds;


                // The distance is used up before moving, so the update that ends the wave still
                // moves it and checks its hits one last time.
                maxDistance -= movement.Length();
                if (maxDistance <= 0)
                {
                    Active = false;
                }
                

                sprite.Position += movement;

                // blocks
                foreach (Block block in game.CurrentLevel.GetBlocks(sprite.GetCenter, 2))
                {
                    Rectangle waveRectangle = sprite.DrawRectangle;

                    if (waveRectangle.Intersects(block.HitRectangle))
                    {
                        // damagedBlocks stops the wave from hitting a block on every frame they
                        // overlap. Non-solid blocks are recorded too, so a fake blocker is hidden
                        // only once.
                        if (!damagedBlocks.Contains(block))
                        {
                            if (block.Solid)
                            {
                                block.TakeDamage(game, creature, rank, (int)(damage * damageMultiplier));
                            }

                            if (block.BlockType == BlockTypes.FakeBlocker)
                            {
                                block.MakeInvisible();
                            }

                            damagedBlocks.Add(block);
                        }
                    }
                }

                //  tiles
                foreach (Tile tile in game.CurrentLevel.GetTiles(sprite.GetCenter, 1))
                {
                    if (tile.HitRectangle.Intersects(sprite.DrawRectangle))
                    {
                        tile.Uncover();
                    }
                }
                

                animation.Update(gameTime);
                sprite.SetFrame(animation.frames[animation.CurrentFrame]);
            }

        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (Active)
            {
                sprite.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Shifts the wave without touching maxDistance, so such moves do not shorten its travel.
        /// </summary>
        internal void Move(Vector2 direction)
        {
            sprite.Position += direction;
        }

        /// <summary>
        /// Clears the references the wave holds. Update needs game, animation and damagedBlocks, so
        /// this belongs after the wave is discarded.
        /// </summary>
        internal void Unload()
        {
            damagedBlocks = null;
            animation = null;
            creature = null;
            game = null;
        }
    }
}
