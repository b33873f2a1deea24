/*
 * Models one tile of the level grid. The constructor picks texture, hardness rank, hit points and
 * particle offset from the block type, and TakeDamage wears the block down, changing its damage
 * frame until it breaks into rubble. A bomb instead starts a countdown: Update advances a timer
 * and a six-frame overlay, and when the timer runs out FinishExploding turns the bomb into rubble
 * and asks the current level for an explosion. StopExplosion and RegenerateBomb cancel a countdown
 * and can rearm the bomb with a fresh warning cue. Solid, Breakable, Explosive and Exploding are
 * the shared flags these steps read and set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace taldemex
{
    class Block
    {
        /// <summary>
        /// sprite shows the tile itself; explosionSprite is the countdown overlay, drawn on top
        /// only while Exploding.
        /// </summary>
        Sprite sprite, explosionSprite;
        Animation explosionAnimation;
        /// <summary>
        /// MaxHP keeps the starting HP so CalculateFrame can pick a damage frame from the fraction
        /// that remains.
        /// </summary>
        int MaxHP, HP;
        /// <summary>
        /// Hardness: a breaker needs a rank at least this high, as TakeDamage and CanBreak test.
        /// </summary>
        public int Rank;
        int MaxFrames;
        public BlockTypes BlockType;
        GameManager game;
        public bool Solid = true;
        public bool Explosive, Exploding;
        public bool Breakable;
        /// <summary>
        /// Passed unchanged to AddParticles in Break; bombs keep 0.
        /// </summary>
        public int particleSpriteOffset;
        private Cue cue;

        public Rectangle HitRectangle { get { return sprite.DrawRectangle; } }

        /// <summary>
        /// Seconds left in the current countdown; StopExplosion puts it back to explosionTime.
        /// </summary>
        float explosionTimer = 2;
        float explosionTime = 2;

        public Block(GameManager game, BlockTypes blockType, Vector2 location)
        {
            this.BlockType = blockType;
            this.game = game;

            String textureName;
            int frames = 1;
            // Grid coordinates become pixels, e.g. cell (3, 2) turns into (3 * BLOCK_SIZE, 2 *
            // BLOCK_SIZE); the default case divides back to report the cell.
            location *= CONSTANTS.BLOCK_SIZE;
            switch (blockType)
            {
                // Blocker and FakeBlocker are unbreakable and keep HP 0 and Rank 0; FakeBlocker
                // also lets things pass because Solid is false.
                case BlockTypes.Blocker:
                    textureName = "Tiles/Tile_Adamantium";
                    Breakable = false;
                    particleSpriteOffset = 6 * 40;
                    break;
                case BlockTypes.FakeBlocker:
                    textureName = "Tiles/Tile_Adamantium";
                    Breakable = false;
                    Solid = false;
                    particleSpriteOffset = 6 * 40;
                    break;
                case BlockTypes.GrayBlock:
                    textureName = "Tiles/Tile_Rock";
                    Breakable = true;
                    Rank = 0;
                    frames = 4;
                    HP = 9;
                    particleSpriteOffset = 0;
                    break;
                case BlockTypes.GreenBlock:
                    textureName = "Tiles/Tile_Mossy";
                    Breakable = true;
                    Rank = 1;
                    frames = 4;
                    HP = 12;
                    particleSpriteOffset = 1 * 40;
                    break;
                case BlockTypes.YellowBlock:
                    textureName = "Tiles/Tile_Dirt";
                    Breakable = true;
                    Rank = 2;
                    frames = 4;
                    HP = 15;
                    particleSpriteOffset = 2 * 40;
                    break;
                case BlockTypes.OrangeBlock:
                    textureName = "Tiles/Tile_Mineral";
                    Breakable = true;
                    Rank = 3;
                    frames = 4;
                    HP = 19;
                    particleSpriteOffset = 3 * 40;
                    break;
                case BlockTypes.RedBlock:
                    textureName = "Tiles/Tile_Lava";
                    Breakable = true;
                    Rank = 4;
                    frames = 4;
                    HP = 30;
                    particleSpriteOffset = 4 * 40;
                    break;
                case BlockTypes.BlackBlock:
                    textureName = "Tiles/Tile_Obsidian";
                    Breakable = true;
                    Rank = 5;
                    frames = 4;
                    HP = 45;
                    particleSpriteOffset = 5 * 40;
                    break;
                // A bomb has one HP, so any allowed hit empties it; its warning cue is fetched up
                // front for StartExploding.
                case BlockTypes.ExplosiveBlock:
                    textureName = "Tiles/Tile_Bomb";
                    Breakable = true;
                    Explosive = true;
                    frames = 4;
                    Rank = 0;
                    HP = 1; // Just break on first hit
                    cue = game.audioManager.GetCue("Bomb_Warning");
                    break;
                default:
                    Console.WriteLine("Couldn't find case for BlockTypes " + blockType + " in constructor for Block at location "+location/CONSTANTS.BLOCK_SIZE);
                    textureName = "testBlock";
                    break;
            }
            // Set after the switch so MaxHP equals the type's starting HP; types that set no HP
            // get 0.
            MaxHP = HP;
            sprite = new Sprite(
                              game.Content.Load<Texture2D>(textureName),
                              location);

            // Breakable tiles use four frames side by side: intact, two damage levels and rubble.
            sprite.SetNumberOfHorizontalFrames(frames);

            // One of four quarter-turn rotations is picked at random so identical tiles vary; the
            // overlay copies it so both line up.
            var rotations = new float[] { 0, (float)Math.PI, (float)-Math.PI / 2, (float)Math.PI / 2 };
            sprite.Rotation = rotations[game.Seed.Next(rotations.Length)];

            MaxFrames = frames;

            sprite.LayerDepth = 0.7f;

            explosionSprite = new Sprite(
                game.Content.Load<Texture2D>("Tiles/Bomb_Countdown"),
                location
                );
            explosionSprite.SetNumberOfHorizontalFrames(6);
            explosionSprite.Rotation = sprite.Rotation;

            // Frame numbers are 1-based, matching Sprite.SetFrame.
            explosionAnimation = new Animation(new int[] { 1, 2, 3, 4, 5, 6}, 1f/3f, true);

            explosionSprite.LayerDepth = 0.7f;
        }

        /// <summary>
        /// Only a bomb in countdown does more than the sprite update; the overlay frame is the
        /// animation's current entry.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            sprite.Update(gameTime);
            if (Exploding)
            {
                explosionTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                explosionAnimation.Update(gameTime);
                explosionSprite.SetFrame(explosionAnimation.frames[explosionAnimation.CurrentFrame]);
                if (explosionTimer <= 0)
                {
                    // Shows the tile again in case MakeInvisible hid it, so the rubble frame set
                    // by FinishExploding is seen.
                    sprite.Visible = true;
                    FinishExploding();
                }
            }
        }

        /// <summary>
        /// Leaves the bomb as non-solid rubble on frame 4 at depth 0.1, the same look Break gives,
        /// then triggers the explosion; Breakable stays false from StartExploding.
        /// </summary>
        private void FinishExploding()
        {
            sprite.SetFrame(4);
            sprite.LayerDepth = 0.1f;
            Solid = false;
            Exploding = false;
            Explode();
        }

        private void Explode()
        {
            // The explosion is placed at the tile's top-left Position, not its center.
            this.game.CurrentLevel.AddExplosion(this.sprite.Position);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            sprite.Draw(spriteBatch);
            if (this.Exploding)
            {
                explosionSprite.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Damage applies only when the block is breakable, the breaker's rank is at least Rank and
        /// no countdown is running. Negative damage counts as 0 and HP never goes below 0, so a hit
        /// cannot heal. Example: a GreenBlock (12 HP) hit for 5 drops to 7, and 7/12 ≈ 0.58 shows
        /// frame 2.
        /// </summary>
        public void TakeDamage(GameManager game, Creature creature, int BreakerRank, int damage)
        {
            if (Breakable && (Rank <= BreakerRank) && !Exploding)
            {
                if (damage < 0)
                {
                    damage = 0;
                }
                HP -= damage;

                if (HP < 0)
                {
                    HP = 0;
                }
                CalculateFrame();


                // The creature is credited before the block changes; a solid bomb begins its
                // countdown, everything else breaks at once.
                if (HP <= 0)
                {
                    creature.BrokeBlock(this.Rank);
                    if (Explosive && Solid)
                    {
                        StartExploding();
                    }
                    else
                    {
                        Break(game);
                    }
                }
            }
        }

        /// <summary>
        /// Clearing Breakable makes TakeDamage ignore further hits while the warning plays.
        /// </summary>
        private void StartExploding()
        {
            this.Breakable = false;
            Exploding = true;
            if (cue != null)
            {
                cue = game.audioManager.GetCue("Bomb_Warning");
            }
            cue.Play();
        }

        /// <summary>
        /// Rearms a bomb: one HP, solid, intact frame and a new warning cue, because an XNA Cue
        /// that has been stopped cannot be played again.
        /// </summary>
        public void RegenerateBomb()
        {
            this.Breakable = true;
            this.Explosive = true;
            this.HP = 1;
            cue = game.audioManager.GetCue("Bomb_Warning");
            Solid = true;
            sprite.SetFrame(1);
            
        }

        /// <summary>
        /// Does nothing for blocks that are neither bombs nor counting down. With regenerate the
        /// bomb is rearmed; otherwise it stays an ordinary breakable tile and its Solid flag is
        /// left as it was.
        /// </summary>
        public void StopExplosion(bool regenerate)
        {
            if (Explosive || Exploding)
            {
                if (cue != null)
                {
                    if (cue.IsPlaying)
                    {
                        cue.Stop(AudioStopOptions.Immediate);
                        cue = game.audioManager.GetCue("Bomb_Warning");
                    }
                }
                Exploding = false;
                this.Breakable = true;
                explosionTimer = explosionTime;

                if (regenerate)
                {
                    RegenerateBomb();
                }
                else
                {
                    Explosive = false;
                    Exploding = false;
                }
            }
        }

        /// <summary>
        /// Bombs always show frame 1. Other blocks use the HP fraction: with MaxHP 9, HP 5 gives
        /// 0.56 (frame 2), HP 2 gives 0.22 (frame 3) and HP 0 gives frame 4.
        /// </summary>
        private void CalculateFrame()
        {
            int frame = 1;
            if (!Explosive)
            {
                if (HP <= 0)
                {
                    frame = 4;
                }
                else if ((float)HP / MaxHP < 0.33f)
                {
                    frame = 3;
                }
                else if ((float)HP / MaxHP < 0.66f)
                {
                    frame = 2;
                }
                else
                {
                    frame = 1;
                }
            }

            sprite.SetFrame(frame);
        }

        /// <summary>
        /// Turns the block into rubble: frame 4, lower layer depth, no longer solid or breakable,
        /// with a break sound and particles at its center.
        /// </summary>
        public void Break(GameManager game)
        {
            sprite.SetFrame(4);
            sprite.LayerDepth = 0.1f;
            this.Breakable = false;
            Solid = false;
            game.PlayCue("Rock_Break");
            game.CurrentLevel.AddParticles(
               new Point((int)this.sprite.GetCenter.X, (int)this.sprite.GetCenter.Y),
               particleSpriteOffset);
        }

        /// <summary>
        /// Both sprites move together so the overlay stays on the tile.
        /// </summary>
        internal void Move(Vector2 direction)
        {
            this.sprite.Position += direction;
            this.explosionSprite.Position += direction;
        }

        /// <summary>
        /// Chooses the hit sound by Rank; bombs and blockers have Rank 0 and so use the gray cue,
        /// and ranks above 5 play nothing.
        /// </summary>
        internal void PlayHitSFX(GameManager game)
        {
            if (this.Rank == 0)
            {
                game.PlayCue("Hit_RockGray");
            }
            else if (this.Rank == 1)
            {
                game.PlayCue("Hit_RockMossy");
            }
            else if (this.Rank == 2)
            {
                game.PlayCue("Hit_RockDirt");
            }
            else if (this.Rank == 3)
            {
                game.PlayCue("Hit_RockMineral");
            }
            else if (this.Rank == 4)
            {
                game.PlayCue("Hit_RockLava");
            }
            else if (this.Rank == 5)
            {
                game.PlayCue("Hit_RockObsidian");
            }
        }

        /// <summary>
        /// True when the given rank is at least the block's Rank; Breakable is not checked.
        /// </summary>
        internal bool CanBreak(int rank)
        {
            return rank >= Rank;
        }


        public Vector2 Center
        {
            get
            {
                // Uses the unrotated draw rectangle, so the random rotation does not move the
                // center.
                return new Vector2(sprite.DrawRectangle.Center.X, sprite.DrawRectangle.Center.Y);
            }
        }

        internal void MakeInvisible()
        {
            this.sprite.Visible = false;
        }

        /// <summary>
        /// Releases the references to the game and to the countdown animation.
        /// </summary>
        internal void Unload()
        {
            this.game = null;
            this.explosionAnimation = null;

        }

        /// <summary>
        /// Pause and resume only affect a running countdown, so the warning cue follows a paused
        /// game.
        /// </summary>
        internal void PauseExplosionSound()
        {
            if (this.Exploding && cue != null)
            {
                if (cue.IsPlaying)
                {
                    cue.Pause();
                }
            }
        }

        internal void ResumeExplosionSound()
        {
            if (this.Exploding && cue != null)
            {
                cue.Resume();
            }
        }

        public bool Visible { get { return this.sprite.Visible; } }
    }
}
