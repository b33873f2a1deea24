/*
 * Spawns decorative gems of random types at random x positions just above the screen and drops
 * each one once its top passes y 800. Spawning starts only after a 9.5 second countdown that runs
 * only while the game window is active. After that, every Update makes six independent rolls, and
 * each roll may add a gem. RestartTimer stops spawning and starts a fresh countdown. Draw renders
 * every gem still in the list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace taldemex
{
  class FloatingGemManager
  {
    List<FloatingGem> gems;
    /// <summary>
    /// All eleven entries appear once, so each gem type is equally likely.
    /// </summary>
    List<BlockTypes> types;
    GameManager game;

    bool MoreGems = false;
    /// <summary>
    /// Seconds of active-window time before spawning begins.
    /// </summary>
    float MoreGemsTime = 9.5f;
    float MoreGemsTimer;

    public FloatingGemManager(GameManager game)
    {
      this.game = game;
      gems = new List<FloatingGem>();
      types = new List<BlockTypes>();
      types.Add(BlockTypes.PurpleGem);
      types.Add(BlockTypes.OrangeGem);
      types.Add(BlockTypes.GreenGem);
      types.Add(BlockTypes.DiamondGem);
      types.Add(BlockTypes.RedGem);
      types.Add(BlockTypes.YellowGem);
      types.Add(BlockTypes.BlueGem);
      types.Add(BlockTypes.WhiteGem);
      types.Add(BlockTypes.BlackGem);
      types.Add(BlockTypes.LightGreen);
      types.Add(BlockTypes.ExitStar);

      foreach (Gem gem in gems)
      {
        gem.sprite.Position.Y = game.Random.Next(0, CONSTANTS.SCREEN_HEIGHT);
      }

      MoreGemsTimer = MoreGemsTime;
    }

    public void RestartTimer()
    {
      MoreGems = false;
      MoreGemsTimer = MoreGemsTime;
    }

    private void GenerateGem()
    {
      // Random.Next excludes its upper bound, so x runs from -60 to 1339 and the gem starts 60
      // pixels above the top edge.
      Vector2 position = new Vector2(game.Random.Next(-60, 1340), -60 );
      BlockTypes type = types[game.Random.Next(types.Count)];

      gems.Add(new FloatingGem(game, type, position));
    }

    public void Update(GameTime gameTime)
    {
      // The countdown pauses while the window is inactive and stops once it goes below zero.
      if (MoreGemsTimer >= 0 && game.WindowIsActive)
      {
        MoreGemsTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
      }
      // Once MoreGems is true it stays true until RestartTimer, and the timer is clamped to zero.
      if (!MoreGems && MoreGemsTimer <= 0)
      {
        MoreGemsTimer = 0;
        MoreGems = true;
      }

      // Walking backwards lets RemoveAt drop an entry without skipping the one after it.
      for (int i = gems.Count - 1; i >= 0; i--)
      {
        gems[i].UpdateRotation( gameTime );
        // 800 lies below the 720-pixel screen height, so a gem is dropped only after it has fully
        // left the screen.
        if (gems[i].sprite.DrawRectangle.Top > 800)
        {
          // Unload nulls the sprite, so the gem must leave the list at once.
          gems[i].Unload();
          gems.RemoveAt(i);
        }
      }

      if (MoreGems)
      {
        // Six rolls at 1 in 50 each add 0.12 gems per Update on average, and several gems can
        // appear in the same Update.
        if (game.Random.Next(50) == 42)
        {
          GenerateGem();
        }
        if (game.Random.Next(50) == 42)
        {
          GenerateGem();
        }
        if (game.Random.Next(50) == 42)
        {
          GenerateGem();
        }
        if (game.Random.Next(50) == 42)
        {
          GenerateGem();
        }
        if (game.Random.Next(50) == 42)
        {
          GenerateGem();
        }
        if (game.Random.Next(50) == 42)
        {
          GenerateGem();
        }
      }
    }

    public void Draw(SpriteBatch spriteBatch)
    {
      foreach (Gem gem in gems)
      {
        gem.Draw(spriteBatch);
      }
    }
  }
}
