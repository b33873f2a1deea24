/*
 * Runs a play session as a Screen. Enter takes the shared creature and player from the game,
 * starts the music and copies the zone's high score and timer onto the creature. Each Update
 * advances the level, the creature, the zone and every gem in the current level's pickup grid,
 * then checks borders, steps any fade and honours a pause request. A "Win" or "Lose" message
 * starts a one-way fade to white or black whose end calls game.Win or game.Lose. Draw layers the
 * world, the UI and the fade overlay in three separate batches.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;


namespace taldemex
{
    class Gameplay : Screen
    {
        Creature creature;

        Sprite HUD;

        Texture2D blackTile;
        Texture2D whiteTile;

        bool FadingToBlack;
        bool FadingToWhite;

        Color fadeColor = Color.White;
        Texture2D pixel;

        public bool DoneFading;

        public bool GameEnding
        {
            get
            {
                // True from the first accepted StartFading call on; only Enter clears the fade
                // flags.
                return FadingToBlack || FadingToWhite;
            }
        }

        public Gameplay(GameManager game)
            : base(game)
        {
            blackTile = game.Content.Load<Texture2D>("Tiles/transparency");
            whiteTile = game.Content.Load<Texture2D>("Tiles/winFade");
        }

        public override void Enter()
        {
            creature = game.creature;

            player = game.player;

            HUD = new Sprite(game.Content.Load<Texture2D>("UI/HUD"), default(Vector2));

            game.PlayBGM("BGM_Music");

            // Reset on each entry so a fade from an earlier session does not carry over.
            FadingToBlack = false;
            FadingToWhite = false;

            DoneFading = false;

            creature.HighScore = game.CurrentZone.HighScore;
            creature.SetTimer((int)game.CurrentZone.Timer);
        }

        public override void Leave()
        {
            base.Leave();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if(game.CurrentLevel != null)
                game.CurrentLevel.Update(gameTime);

            creature.Update(gameTime);

            if (game.CurrentZone != null)
                game.CurrentZone.Update(gameTime);
            
            Gem g;
            Pickup[,] pickups = game.CurrentLevel.Pickups;
            // Bounds come from the array itself and are inclusive, so a grid of any size is
            // covered.
            int xMax = pickups.GetUpperBound(0);
            int yMax = pickups.GetUpperBound(1);
            for (int x = pickups.GetLowerBound(0); x <= xMax; ++x)
            {
                for (int y = pickups.GetLowerBound(1); y <= yMax; ++y)
                {
                    g = (Gem)pickups[x, y];
                    if (g != null)
                    {
                        g.Update(gameTime);
                    }
                }
            }

            game.CheckBorders();

            if (FadingToBlack || FadingToWhite)
            {
                // Alpha rises 2 per Update from 0, so after 127 steps it is 254. The next check
                // sees 256, clamps to 255 and ends the game: 128 updates in all. The sum is
                // computed as an int, so the byte never wraps.
                if (fadeColor.A + 2 >= 255)
                {
                    fadeColor.A = 255;
                    DoneFading = true;
                    if (FadingToBlack)
                    {
                        game.Lose();
                    }
                    else if (FadingToWhite)
                    {
                        game.Win();
                    }
                }
                else
                {
                    fadeColor.A += 2;
                }
            }

            if (player.WantsToPause)
            {
                game.PauseGameplay();
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            // FrontToBack sorts level and creature sprites by their LayerDepth before drawing.
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
            game.CurrentLevel.Draw(spriteBatch);
            creature.Draw(spriteBatch);
            spriteBatch.End();

            //UI
            spriteBatch.Begin();
            creature.DrawUI(spriteBatch);
            if (game.CurrentZone != null)
                game.CurrentZone.DrawUI(spriteBatch);
            game.CurrentLevel.DrawUI(spriteBatch);
            foreach (Explosion e in game.CurrentLevel.Explosions)
                e.DrawUI(spriteBatch);
            spriteBatch.End();

            // NonPremultiplied makes fadeColor.A act as plain opacity over the white tint, so the
            // tile fades in from invisible.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            if (FadingToBlack || FadingToWhite)
            {
                spriteBatch.Draw(pixel, game.ScreenArea, fadeColor);
            }
            spriteBatch.End();
        }

        public void StartFading(bool gameWon)
        {
            // Only the first request counts; a later Win or Lose during a fade is ignored.
            if (!FadingToWhite && !FadingToBlack)
            {
                if (gameWon)
                {
                    FadingToWhite = true;
                    pixel = whiteTile;
                    fadeColor.A = 0;
                    // Only the winning fade notifies the game at its start; both notify at the end
                    // through Win or Lose.
                    game.StartWinning();
                }
                else
                {
                    FadingToBlack = true;
                    pixel = blackTile;
                    fadeColor.A = 0;
                }
            }
        }

        internal override void SendMessage(string message)
        {
            base.SendMessage(message);
            if (message == "Win")
                StartFading(true);
            else if (message == "Lose")
                StartFading(false);
        }
    }
}
