/*
 * Holds the state of one zone: its list of levels with a clamped current index, plus the star
 * score threshold, starting timer and high score. The save slot comes from the zone's enum value.
 * A zone whose LevelNumber is 0 gets a TutorialManager that Update and DrawUI forward to; other
 * zones skip it. Gem properties walk every level's pickup grid to count or test gems, and
 * MakeStarInactive changes what HasNoGemsRemaining returns by turning star gems off.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace taldemex
{
    class Zone
    {
        GameManager game;

        public int CurrentLevel;
        public List<Level> Levels;
        public int HighScore;

        public int ScoreForStar;

        public float Timer;

        public int SaveSlot;

        Zones zone;

        public int LevelNumber;
        bool Tutorial;
        TutorialManager tutorialManager;

        public string Name;

        public Zone(GameManager game, Zones zone, ZoneInfo info)
        {
            this.game = game;
            this.zone = zone;

            Levels = new List<Level>();
            Name = info.Name;
            SaveSlot = (int)zone;

            ScoreForStar = info.PointRequirement;
            LevelNumber = info.LevelNumber;

            if (LevelNumber == 0)
            {
                tutorialManager = new TutorialManager(game);
                Tutorial = true;
            }

            Timer = info.Timer;
        }

        public void Update(GameTime gameTime)
        {
            if (Tutorial)
            {
                tutorialManager.Update(gameTime);
            }
        }

        public void DrawUI(SpriteBatch spriteBatch)
        {
            if (Tutorial)
            {
                tutorialManager.Draw(spriteBatch);
            }
        }

        internal void GoUpOneLevel()
        {
            // Clamps at the last index: with 3 levels, stepping up from 2 stays at 2. With an
            // empty list the clamp sets -1.
            if (++CurrentLevel > Levels.Count - 1)
                CurrentLevel = Levels.Count - 1;
        }

        internal void GoDownOneLevel()
        {
            // Stepping down from 0 goes to -1 and is pulled back to 0.
            if (--CurrentLevel < 0)
                CurrentLevel = 0;
        }

        public bool LastLevel
        {
            get { return CurrentLevel == Levels.Count - 1; }
        }

        public bool FirstLevel
        {
            get { return CurrentLevel == 0; }
        }

        public bool HasNoGemsRemaining
        {
            get
            {
                Gem g;
                foreach (Level level in Levels)
                {
                    Pickup[,] pickups = level.Pickups;
                    int xMax = pickups.GetUpperBound(0);
                    int yMax = pickups.GetUpperBound(1);
                    for (int x = pickups.GetLowerBound(0); x <= xMax; ++x)
                    {
                        for (int y = pickups.GetLowerBound(1); y <= yMax; ++y)
                        {
                            g = (Gem)pickups[x, y];
                            // Stops at the first active gem in any level; an empty level list
                            // counts as no gems remaining.
                            if (g != null && g.Active) { return false; }
                        }
                    }
                }
                return true;
            }
        }

        internal void Unload()
        {
            foreach (Level level in Levels)
            {
                level.Unload();
            }

            // Levels is null after this, so the navigation and gem members can't be used on an
            // unloaded zone.
            Levels = null;
            game = null;
        }

        internal void FinalizeLevels()
        {
            foreach (Level level in Levels)
            {
                // FinishLoading is forwarded to every level in list order.
                level.FinishLoading();
            }
        }

        public int RemainingGems
        {
            get
            {
                int n = 0;
                foreach (Level level in Levels)
                {
                    // Counts only idle gems per level; ResultsScreen subtracts this from TotalGems
                    // to show how many were collected.
                    n += level.GetIdleGemCount();
                }
                return n;
            }
        }

        public int TotalGems
        {
            get
            {
                int n = 0;
                foreach (Level level in Levels)
                {
                    n += level.TotalGems;
                }
                return n;
            }
        }

        internal void MakeStarInactive()
        {
            Gem g;
            foreach (Level level in Levels)
            {
                Pickup[,] pickups = level.Pickups;
                int xMax = pickups.GetUpperBound(0);
                int yMax = pickups.GetUpperBound(1);
                for (int x = pickups.GetLowerBound(0); x <= xMax; ++x)
                {
                    for (int y = pickups.GetLowerBound(1); y <= yMax; ++y)
                    {
                        g = (Gem)pickups[x, y];

                        // Only star-type gems are switched off; other gems keep their state.
                        if (g != null && g.type == Gems.star) { g.Active = false; }
                    }
                }
            }
        }
    }
}
