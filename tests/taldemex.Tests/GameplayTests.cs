/*
 * Drives the game through whole play sessions and checks the results. Each test hands a lambda to
 * Run, which supplies the game, then advances it with Step and Tap from GameHost and reads state
 * directly or through Field. Play is the shared entry point: it reaches the main menu with saving
 * on, runs the loading worker on the test thread, and only then switches to gameplay, so every
 * test starts on a fully built zone. TutorialRoute is a recorded list of held keys; the full
 * tutorial run replays all of it and the shockwave test replays its first five steps. The extern
 * alias lets the controller test reach the GamePad type of the assembly referenced as Game.
 */
extern alias Game;

using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static taldemex.Tests.GameHost;

namespace taldemex.Tests
{
    public class GameplayTests
    {
        /// <summary>
        /// Loads a zone as the loading screen's worker does, and enters play, with saving on.
        /// </summary>
        static void Play(GameManager game, Zones zone)
        {
            ToMainMenu(true);
            // Calling DoWork directly takes the place of the loading screen's thread, so the zone
            // is fully built when the call returns and ChangeScreen can follow at once.
            new LoadingScreen.ThreadedLoader().DoWork(new LoadingScreen.LoadParams(game, zone, 0));
            game.ChangeScreen(Screens.Gameplay);
        }

        static Gem Star(Level level)
        {
            // Single throws unless the level holds exactly one star gem, so each call also checks
            // that the floor has one.
            return level.Pickups.OfType<Gem>().Single(gem => gem.type == Gems.star);
        }

        [Fact]
        public void EveryZoneThatZoneSelectStartsLoadsWithItsDoorsAndStar()
        {
            Run(game =>
            {
                // Debug is skipped, and every other zone in the info table is loaded in turn into
                // the same game.
                foreach (Zones zone in Info.ZonesInfo.Keys.Where(zone => zone != Zones.Debug))
                {
                    Play(game, zone);
                    var levels = game.CurrentZone.Levels;
                    Assert.Equal(Info.ZonesInfo[zone].Levels, levels.Count);
                    // Only the inner doors are open: the first floor's entrance and the last
                    // floor's exit stay closed, and the star sits on that last exit.
                    Assert.False(levels[0].Entrance.Open);
                    Assert.False(levels.Last().Exit.Open);
                    Assert.All(levels.Take(levels.Count - 1), level => Assert.True(level.Exit.Open));
                    Assert.Equal(levels.Last().Exit.sprite.Position, Star(levels.Last()).sprite.Position);
                    // Play leaves the creature standing on the current floor's entrance.
                    Assert.Equal(game.CurrentLevel.Entrance.sprite.Position, game.creature.sprite.Position);
                    // Each floor is loaded centred on its entrance.
                    Assert.All(levels, level => Assert.True(new Rectangle(400, 200, 241, 151).Contains(level.Entrance.sprite.Position)));
                    // A few updates later the game must still be on Gameplay and not have moved to
                    // another screen.
                    Step(5);
                    Assert.True(IsOn(Screens.Gameplay));
                }
            });
        }

        [Fact]
        public void StairsLeadUpToTheEntranceAndBackDownToTheExit()
        {
            Run(game =>
            {
                Play(game, Zones.Tutorial);
                var levels = game.CurrentZone.Levels;

                // The first floor's entrance leads nowhere.
                game.creature.SetPosition(levels[0].Entrance.sprite.Position);
                // Shift is the stairs key, and on the first entrance it leaves the floor index at
                // 0.
                Step(1, Keys.LeftShift);
                Assert.Equal(0, game.CurrentZone.CurrentLevel);

                // On the exit, one Shift update moves to floor 1 and onto its entrance.
                game.creature.SetPosition(levels[0].Exit.sprite.Position);
                Step(1, Keys.LeftShift);
                Assert.Equal(1, game.CurrentZone.CurrentLevel);
                Assert.Equal(levels[1].Entrance.sprite.Position, game.creature.sprite.Position);

                // Leaving is locked for 0.75 s after arriving.
                Step(1, Keys.LeftShift);
                Assert.Equal(1, game.CurrentZone.CurrentLevel);
                // The route waits 45 updates after each stairs, which is 0.75 s at the 60 updates
                // a second that Step(11 * 60) counts as eleven seconds; 1 + 50 = 51 updates clear
                // the lock, so the next Shift goes back down to floor 0's exit.
                Step(50);
                Step(1, Keys.LeftShift);
                Assert.Equal(0, game.CurrentZone.CurrentLevel);
                Assert.Equal(levels[0].Exit.sprite.Position, game.creature.sprite.Position);
            });
        }

        /// <summary>
        /// The tutorial's route as keys held for a number of updates: walk, stairs, punch, gems.
        /// </summary>
        static readonly (Keys key, int updates)[] TutorialRoute =
        {
            (Keys.Right, 72), (Keys.LeftShift, 1), (Keys.None, 45),
            (Keys.Up, 12), (Keys.Right, 27), (Keys.Space, 27), (Keys.Right, 33), (Keys.Down, 12), (Keys.Right, 24),
            (Keys.LeftShift, 1), (Keys.None, 45),
            (Keys.Up, 12), (Keys.Right, 24), (Keys.Down, 24), (Keys.Right, 27), (Keys.Space, 27), (Keys.Right, 21),
            (Keys.Up, 12), (Keys.Right, 36), (Keys.LeftShift, 1), (Keys.None, 45),
            (Keys.Up, 12), (Keys.Right, 27), (Keys.Space, 27), (Keys.Right, 36), (Keys.Space, 18), (Keys.Right, 9),
            (Keys.Down, 12), (Keys.Right, 24)
        };

        [Fact]
        public void TheTutorialIsPlayedToItsStarWithEveryGemAndTheResultIsSaved()
        {
            Run(game =>
            {
                Play(game, Zones.Tutorial);
                foreach (var (key, updates) in TutorialRoute)
                {
                    // Keys.None marks a wait that runs with no key held.
                    if (key == Keys.None)
                        Step(updates);
                    else
                        Step(updates, key);
                }
                // Along this route, reaching the star sets GameEnding and gives the creature rank
                // 1.
                Assert.True(game.GameEnding);
                Assert.Equal(1, game.creature.rank);
                // The win fades the screen to white before the results.
                Step(110);
                Vector3 mean = ScreenMean();
                // Each of ScreenMean's three channels must be above .8 for the frame to count as
                // near white.
                Assert.True(mean.X > .8f && mean.Y > .8f && mean.Z > .8f);
                // Another 40 updates, 150 in all after the win, reach the results screen.
                Step(40);
                Assert.True(IsOn(Screens.Results));
                // After ten seconds the title music starts and the falling gems wait for it again.
                Step(11 * 60);
                // By now 660 updates, one second past the ten, have run on the results screen, and
                // MoreGems must read false.
                Assert.False(Field<bool>(game.GemManager, "MoreGems"));
                // The results are saved: loading the save again brings the stars back.
                game.player.Stars = null;
                game.LoadSave();
                // Only the First and Third bits are masked and compared, so any other star bits
                // for the zone are ignored.
                Assert.Equal((int)(Stars.First | Stars.Third), game.player.Stars[(int)Zones.Tutorial] & (int)(Stars.First | Stars.Third));
            });
        }

        [Fact]
        public void AShockwaveWaveHitsThreeTimesHarderAndTheWhirlwindAuraTurnsThroughItsFrames()
        {
            Run(game =>
            {
                Play(game, Zones.Tutorial);
                // To the rock that the tutorial's route punches three times on the second floor.
                foreach (var (key, updates) in TutorialRoute.Take(5))
                    Step(updates, key);
                // With range 0, GetBlocks must return exactly one block at the creature's first
                // attack point, and that block is the gray rock.
                Block rock = game.CurrentLevel.GetBlocks(game.creature.AttackPoints[0].ToVector2(), 0).Single();
                Assert.Equal(BlockTypes.GrayBlock, rock.BlockType);
                Assert.True(rock.Solid);

                // After the purple gem, one tap and ten updates break a rock that the plain route
                // has to punch three times.
                game.creature.PickUpGem(new Gem(game, BlockTypes.PurpleGem, Vector2.Zero));
                Assert.True(game.creature.IsShockwave);
                Tap(Keys.Space);
                Step(10);
                Assert.False(rock.Solid);

                game.creature.PickUpGem(new Gem(game, BlockTypes.BlueGem, Vector2.Zero));
                // A gem two cells ahead is taken into the pull once, not again every frame.
                Level level = game.CurrentLevel;
                // Cast walks the 2D Blocks array row by row with the second index fastest, so the
                // flat index splits into [cell / height, cell % height]; with height 12, cell 27
                // is [2, 3], and the gem goes in the next first-index cell, 60 along x from the
                // rock.
                int cell = level.Blocks.Cast<Block>().ToList().IndexOf(rock), height = level.Blocks.GetLength(1);
                level.Pickups[cell / height + 1, cell % height] = new Gem(game, BlockTypes.RedGem, new Vector2(rock.HitRectangle.X + 60, rock.HitRectangle.Y));
                Step(5);
                // After five updates the pull must hold that one gem and no more.
                Assert.Single(game.creature.WhirlwindGems);
                var frames = new System.Collections.Generic.HashSet<int>();
                // Over 60 updates the aura's source rectangle must show four distinct X offsets,
                // one for each frame.
                for (int i = 0; i < 60; i++)
                {
                    Step(1);
                    frames.Add(game.creature.whirlwindSprite.SourceRectangle.X);
                }
                Assert.Equal(4, frames.Count);
            });
        }

        [Fact]
        public void PauseThenQuitToMenuAsksFirstAndLeavesToZoneSelect()
        {
            Run(game =>
            {
                Play(game, Zones.Tutorial);
                // Escape pauses the game.
                Tap(Keys.Escape);
                Assert.True(game.IsPaused);
                // Up on the top button keeps it highlighted (frame 2).
                Tap(Keys.Up);
                // The first button's SourceRectangle.X must equal one FrameWidth, which selects
                // the frame after the first in its strip.
                Sprite resume = Field<System.Collections.Generic.List<Button>>(game.ScreenDict[Screens.Pause], "buttons")[0].buttonSprite;
                Assert.Equal(resume.FrameWidth, resume.SourceRectangle.X);
                // Two Downs reach the third button, which opens the leave confirmation.
                Tap(Keys.Down);
                Tap(Keys.Down);
                Tap(Keys.Enter);
                Assert.True(IsOn(Screens.LeaveConfirmation));
                // The box appears one update after the screen opens.
                Step(1);
                Assert.True(Guide.IsVisible);
                // Answer 1 declines and returns to the paused game; the later Answer 0 confirms
                // and leaves to zone select.
                Guide.Answer(1);
                Step(1);
                Assert.True(game.IsPaused);

                Tap(Keys.Down);
                Tap(Keys.Down);
                Tap(Keys.Enter);
                Step(1);
                Guide.Answer(0);
                Step(1);
                Assert.True(IsOn(Screens.ZoneSelect));
            });
        }

        [Fact]
        public void PlayStaysInPlayWithTheKeyboardAndPausesWhenTheControllerIsPulled()
        {
            Run(game =>
            {
                Play(game, Zones.Tutorial);
                // Positions are taken relative to the entrance, so the check is that the creature
                // has moved within the floor.
                var start = game.creature.sprite.Position - game.CurrentLevel.Entrance.sprite.Position;
                Step(10, Keys.Right);
                Assert.True(IsOn(Screens.Gameplay));
                Assert.NotEqual(start, game.creature.sprite.Position - game.CurrentLevel.Entrance.sprite.Position);
                // The HUD centres the time on the screen and ends the score at x 1210.
                TextSprite time = Field<TextSprite>(game.creature, "timerText"), score = Field<TextSprite>(game.creature, "scoreText");
                // MeasureString gives the width of the text: for the time, the left edge plus half
                // the width must be 640; for the score, the left edge plus the full width must be
                // 1210.
                Assert.Equal(640, time.Position.X + Field<SpriteFont>(time, "font").MeasureString(time.Text).X / 2, 1);
                Assert.Equal(1210, score.Position.X + Field<SpriteFont>(score, "font").MeasureString(score.Text).X, 1);

                // Sliding down the left wall, across the joins of its blocks, keeps the creature
                // against it and not pushed off by twice the overlap.
                Step(40, Keys.Left);
                Step(20, Keys.Up);
                for (int i = 0; i < 30; i++)
                {
                    // Every one of the 30 updates holds Left and Down and must leave the
                    // creature's left edge exactly on the right edge of Blocks[0, 1].
                    Step(1, Keys.Left, Keys.Down);
                    Assert.Equal(game.CurrentLevel.Blocks[0, 1].HitRectangle.Right, game.creature.Rectangle.Left);
                }

                // Disconnected is reached through the type, so it is static; the finally block
                // clears it even when an assert fails, so later tests do not start with it set.
                Game::Microsoft.Xna.Framework.Input.GamePad.Disconnected = true;
                try
                {
                    Step(1);
                    // One update with the pad gone is enough to pause the game.
                    Assert.True(game.IsPaused);
                }
                finally
                {
                    Game::Microsoft.Xna.Framework.Input.GamePad.Disconnected = false;
                }
            });
        }
        [Fact]
        public void ADoorUnderABlockCanBeUsedOnlyOnceTheBlockIsBroken()
        {
            Run(game =>
            {
                Play(game, Zones.One);
                Level level = game.CurrentLevel;
                // On Zone One's first floor the exit starts under a block, and Shift there keeps
                // floor 0.
                Assert.True(level.Exit.Covered);
                game.creature.SetPosition(level.Exit.sprite.Position);
                Step(1, Keys.LeftShift);
                Assert.Equal(0, game.CurrentZone.CurrentLevel);

                // The cover is the single block at the exit's centre; 100 damage breaks it, and
                // one update later Covered clears and the stairs work.
                Block cover = level.GetBlocks(level.Exit.sprite.GetCenter, 0).Single();
                cover.TakeDamage(game, game.creature, 0, 100);
                Step(1);
                Assert.False(level.Exit.Covered);
                Step(1, Keys.LeftShift);
                Assert.Equal(1, game.CurrentZone.CurrentLevel);
            });
        }

        [Fact]
        public void ABombBreaksEverythingAroundItButAdamantiumAndSetsOffTheNextBomb()
        {
            Run(game =>
            {
                Play(game, Zones.Two);
                // The first bomb on a floor whose neighbours hold another bomb: a chain.
                var levels = game.CurrentZone.Levels;
                // Picks the first floor with a bomb that has another bomb near it (see Near) and
                // makes that floor current.
                Level level = levels.First(l => Bombs(l).Any(bomb => Bombs(l).Any(next => next != bomb && Near(bomb, next))));
                game.CurrentZone.CurrentLevel = levels.IndexOf(level);
                Block first = Bombs(level).First(bomb => Bombs(level).Any(next => next != bomb && Near(bomb, next)));
                // The neighbours are captured before the blast, without the bomb itself, so their
                // state can be checked afterwards.
                var around = level.GetBlocks(first.Center, 1).Where(block => block != first).ToList();
                int score = game.creature.Score;

                // One point of damage lights the bomb instead of breaking it.
                first.TakeDamage(game, game.creature, 0, 1);
                Assert.True(first.Exploding);
                // The fuse lasts more than 115 updates and no more than 125: there is no explosion
                // at 115 and exactly one at 125.
                Step(115);
                Assert.Empty(level.Explosions);
                Step(10);
                Assert.Single(level.Explosions);
                // Blockers survive, neighbouring bombs are set off, and every other block except
                // fake blockers is broken; fake blockers are not checked.
                Assert.All(around.Where(block => block.BlockType == BlockTypes.Blocker), block => Assert.True(block.Solid));
                Assert.All(around.Where(block => block.BlockType == BlockTypes.ExplosiveBlock), block => Assert.True(block.Exploding));
                Assert.All(around.Where(block => block.BlockType != BlockTypes.Blocker && block.BlockType != BlockTypes.ExplosiveBlock && block.BlockType != BlockTypes.FakeBlocker),
                    block => Assert.False(block.Solid));
                Assert.True(game.creature.Score > score);
                // Within 30 more updates that explosion has gone.
                Step(30);
                Assert.Empty(level.Explosions);
            });
        }

        static System.Collections.Generic.IEnumerable<Block> Bombs(Level level)
        {
            // OfType also drops any null cells of the array.
            return level.Blocks.OfType<Block>().Where(block => block.BlockType == BlockTypes.ExplosiveBlock);
        }

        static bool Near(Block one, Block other)
        {
            // Both centres must be within 60 of each other on each axis, so diagonal neighbours
            // count too.
            return System.Math.Abs(one.Center.X - other.Center.X) <= 60 && System.Math.Abs(one.Center.Y - other.Center.Y) <= 60;
        }
    }
}
