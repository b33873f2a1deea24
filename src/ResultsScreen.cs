/*
 * Shows the end-of-zone summary. Enter finalises the score, updates and submits the zone high
 * score, works out up to three stars as bit flags, saves them with the game, and builds the star
 * icons and text lines. Update counts down two seconds before the Done button appears and the
 * action button may return to zone select. A separate ten-second countdown switches the music to
 * the title track and restarts the GemManager timer. Leave does that switch itself if it has not
 * yet happened, then refreshes zone select and clears gameplay data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace taldemex
{
    class ResultsScreen : Screen
    {
        Sprite background;
        Sprite foreground;

        List<Sprite> sprites;
        List<TextSprite> textSprites;

        Sprite HighScoreImage1, HighScoreImage2;

        SpriteFont midFont;
        SpriteFont smallFont;

        Animation highScoreAnimation;

        float timer = 3f;

        float bgmTimer = 10;

        Stars stars = Stars.None;

        bool playingBGM;

        ExitButton exitButton;

        public ResultsScreen(GameManager game)
            : base(game)
        {
            background = new Sprite(game.Content.Load<Texture2D>("UI/Results"), new Vector2(0, 0));
            foreground = new Sprite(game.Content.Load<Texture2D>("UI/Results_Front"), new Vector2(0, 0));
            highScoreAnimation = new Animation(new int[] { 1, 2, 3, 4 }, .25f, true);
            HighScoreImage1 = new Sprite(game.Content.Load<Texture2D>("UI/NewHighScore"), new Vector2(50, 110));
            HighScoreImage1.Visible = false;
            HighScoreImage1.SetNumberOfHorizontalFrames(4);
            HighScoreImage1.Scale(0.5f);
            // The second banner starts near the right edge, is tilted by a fifth of pi, and is
            // moved left by one and a half of its reported widths.
            HighScoreImage2 = new Sprite(game.Content.Load<Texture2D>("UI/NewHighScore"), new Vector2(CONSTANTS.SCREEN_WIDTH - 50, 90));
            HighScoreImage2.Visible = false;
            HighScoreImage2.SetNumberOfHorizontalFrames(4);
            HighScoreImage2.Scale(0.5f);
            HighScoreImage2.Rotation = (float)Math.PI / 5f;
            HighScoreImage2.Position.X -= 3 * (HighScoreImage2.Width / 2);
        }

        public override void Enter()
        {
            stars = Stars.None;

            player = game.player;

            // Both countdowns are reset here, so each visit waits the full delays again.
            timer = 2;

            bgmTimer = 10;

            game.creature.AddTimerToScore();
            // The timer is zeroed after AddTimerToScore, so for a dead creature the Time Remaining
            // line below reads 0.
            if (!game.creature.Alive)
                game.creature.Timer = 0;

            // Raising the zone record before the check below makes a new best equal to it, so the
            // banner shows; a tie with the old record shows it too. Example: record 500 and score
            // 600 give a record of 600, and 600 >= 600.
            if (game.creature.Score > game.CurrentZone.HighScore)
                game.CurrentZone.HighScore = game.creature.Score;

            game.SubmitHighScore(game.creature.Score);

            GenerateScores(game.creature);

            if (game.creature.Score >= game.CurrentZone.HighScore)
            {
                HighScoreImage1.Visible = true;
                HighScoreImage2.Visible = true;
            }
            else
            {
                HighScoreImage1.Visible = false;
                HighScoreImage2.Visible = false;
            }

            if (game.creature.Alive) stars |= Stars.First;
            if (game.creature.Score >= game.CurrentZone.ScoreForStar) stars |= Stars.Second;
            // For a surviving creature, star-type gems are switched off first, so only other gems
            // still active can block the third star in HasNoGemsRemaining.
            if (game.creature.Alive) game.CurrentZone.MakeStarInactive();
            if (game.CurrentZone.HasNoGemsRemaining && game.creature.Alive) stars |= Stars.Third;

            game.SaveStars(stars);

            game.SaveGame();

            sprites = new List<Sprite>();

            textSprites = new List<TextSprite>();

            sprites.Add(new Sprite(game.Content.Load<Texture2D>("Gems/Star_Empty"), new Vector2(430, 205)));
            sprites.Add(new Sprite(game.Content.Load<Texture2D>("Gems/Star_Empty"), new Vector2(430, 265)));
            sprites.Add(new Sprite(game.Content.Load<Texture2D>("Gems/Star_Empty"), new Vector2(430, 325)));

            // Each flag is tested on its own, so any combination of the three stars can turn gold.
            if ((stars & Stars.First) == Stars.First) sprites[0].texture = game.Content.Load<Texture2D>("Gems/Star_Gold");
            if ((stars & Stars.Second) == Stars.Second) sprites[1].texture = game.Content.Load<Texture2D>("Gems/Star_Gold");
            if ((stars & Stars.Third) == Stars.Third) sprites[2].texture = game.Content.Load<Texture2D>("Gems/Star_Gold");

            midFont = game.Content.Load<SpriteFont>("buttonText");
            smallFont = game.Content.Load<SpriteFont>("results");

            textSprites.Add(new TextSprite(midFont, game.CurrentZone.Name + " Results", new Vector2(640, 110)));
            textSprites[textSprites.Count - 1].Center();
            textSprites.Add(new TextSprite(smallFont, "Completed Zone", new Vector2(500, 220)));
            textSprites.Add(new TextSprite(smallFont, "At Least "+game.CurrentZone.ScoreForStar+" Points", new Vector2(500, 280)));
            // Collected is total minus idle gems: 20 total with 5 idle shows 15/20.
            textSprites.Add(new TextSprite(smallFont, "Gems Collected: " + (game.CurrentZone.TotalGems - game.CurrentZone.RemainingGems) + "/" + game.CurrentZone.TotalGems, new Vector2(500, 340)));
            textSprites.Add(new TextSprite(smallFont, "Time Remaining: " + (int)game.creature.Timer + "sec x50pt = " + (int)game.creature.Timer * CONSTANTS.TIMER_MULTIPLIER+" pts", new Vector2(430, 425)));
            // Reads the creature's HighScore, copied from the zone in Gameplay.Enter, not the zone
            // value raised above.
            textSprites.Add(new TextSprite(smallFont, "Zone High Score: "+game.creature.HighScore, new Vector2(640, 505)));
            textSprites[textSprites.Count - 1].Center();
            textSprites.Add(new TextSprite(midFont, "Your Score: "+game.creature.Score, new Vector2(640, 550)));
            textSprites[textSprites.Count - 1].Center();

            playingBGM = false;
        }

        public override void Leave()
        {
            base.Leave();

            // Leaving before the ten-second countdown ends still returns the music to the title
            // track and restarts the gem timer; playingBGM keeps this to once.
            if (!playingBGM)
            {
                game.PlayBGM("Main_Title");
                game.GemManager.RestartTimer();
            }

            game.RefreshZoneSelect();

            game.ClearGameplayData();

            // Dropping the button means the next visit recreates it only after its own delay.
            exitButton = null;
        }

        private void GenerateScores(Creature creature)
        {
            SpriteFont uiFontTall = game.Content.Load<SpriteFont>("HighScoreFont");
            SpriteFont uiFont = game.Content.Load<SpriteFont>("resultsFont");
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Once timer is at or below zero, the null check lets the button be created a single
            // time.
            if (timer > 0)
                timer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            else if(exitButton == null)
            {
                exitButton = new ExitButton(game, new Vector2(1055, 600), "Done");
                exitButton.Highlight();
            }

            if (bgmTimer > 0)
            {
                bgmTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                if (!playingBGM)
                {
                    game.PlayBGM("Main_Title");
                    game.GemManager.RestartTimer();
                    playingBGM = true;
                }
            }

            // The action press is ignored until the delay has run out, so the results stay up for
            // at least two seconds.
            if (player.PressedAction1 && timer <= 0)
            {
                game.ChangeScreen(Screens.ZoneSelect);
            }

            if (player.IsPressingAction1)
            {
                Clicking = true;
                if (exitButton != null)
                {
                    exitButton.StartClicking();
                }
            }

            GenerateScores(game.creature);
            highScoreAnimation.Update(gameTime);
            // Both banners share one looping animation, so they always show the same frame.
            HighScoreImage1.SetFrame(highScoreAnimation.frames[highScoreAnimation.CurrentFrame]);
            HighScoreImage2.SetFrame(highScoreAnimation.frames[highScoreAnimation.CurrentFrame]);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();

            base.Draw(spriteBatch);
            // The default batch is deferred and draws nothing until End, so clearing here does not
            // wipe sprites already queued in it.
            game.GraphicsDevice.Clear(Color.ForestGreen);

            background.Draw(spriteBatch);
            HighScoreImage1.Draw(spriteBatch);
            HighScoreImage2.Draw(spriteBatch);

            foreach (Sprite sprite in sprites)
                sprite.Draw(spriteBatch);

            foreach (TextSprite text in textSprites)
                text.Draw(spriteBatch);

            if (exitButton != null)
            {
                exitButton.Draw(spriteBatch);
            }

            // Drawn last so the foreground sits over every other element.
            foreground.Draw(spriteBatch); 
            
            spriteBatch.End();
        }
    }
}
