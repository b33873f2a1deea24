using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Threading;

namespace taldemex
{
  /// <summary>
  /// Shows a random gem spinning and rotating hints while a zone loads on a worker thread. Once
  /// loading is done, pressing A enters gameplay.
  /// </summary>
  class LoadingScreen : Screen
  {
    Sprite background;
    Sprite spinner;
    TextSprite hint;
    bool FinishedLoading;
    float spinSpeed = -0.1f;

    Thread thread;
    ThreadedLoader loader;

    Sprite pressA;

    float hintChangeTime = 0.5f;
    string[] hints;
    List<string> usedHints;
    float timeSinceHintChange;

    public LoadingScreen(GameManager game)
      : base(game)
    {

      background = new Sprite(game.Content.Load<Texture2D>("UI/Loading"), Vector2.Zero);
      pressA = new Sprite(game.Content.Load<Texture2D>("UI/PressA"), new Vector2(510, 600));

      List<BlockTypes> types = new List<BlockTypes>();
      types.Add(BlockTypes.GreenGem);
      types.Add(BlockTypes.YellowGem);
      types.Add(BlockTypes.OrangeGem);
      types.Add(BlockTypes.RedGem);
      types.Add(BlockTypes.BlackGem);
      // Red is listed twice, so it is picked twice as often as the other gems.
      types.Add(BlockTypes.RedGem);
      types.Add(BlockTypes.BlueGem);
      types.Add(BlockTypes.PurpleGem);
      types.Add(BlockTypes.WhiteGem);
      types.Add(BlockTypes.DiamondGem);
      types.Add(BlockTypes.LightGreen);
      types.Add(BlockTypes.ExitStar);

      BlockTypes type = types[game.Random.Next(types.Count)];

      string asset;
      switch (type)
      {
        case BlockTypes.GreenGem: asset = "Gems/Gem_Emerald_Green"; 
          break;
        case BlockTypes.YellowGem: asset = "Gems/Gem_Citrine_Yellow"; 
          break;
        case BlockTypes.OrangeGem: asset = "Gems/Gem_Topaz_Orange"; 
          break;
        case BlockTypes.RedGem: asset = "Gems/Gem_Ruby_Red"; 
          break;
        case BlockTypes.BlackGem: asset = "Gems/Gem_Quartz_Rainbow"; 
          break;
        case BlockTypes.BlueGem: asset = "Gems/Gem_Sapphire_Blue";  
          break;
        case BlockTypes.PurpleGem: asset = "Gems/Gem_Amethyst_Purple";  
          break;
        case BlockTypes.WhiteGem: asset = "Gems/Gem_Opal_White";  
          break;
        case BlockTypes.DiamondGem: asset = "Gems/Gem_Diamond_Clear"; 
          break;
        case BlockTypes.LightGreen: asset = "Gems/Gem_LightGreen"; 
          break;
        case BlockTypes.ExitStar: asset = "Gems/Star_Gold"; 
          break;
        default: asset = "testDrop";
          break;
      }

      hints = new string[] {"Star is the last gem of a Zone.",
      "Press B to go up or down a level at the stairs.",
      "Diamond lets you run faster and attack faster.",
      "Some walls can be deceiving.",
      "Blue gem lets you twirl.",
      "Magenta gem lets you shoot out waves.",
      "Bombs go boom boom!",
      "Collect stars to unlock more levels."
      };

      hint = new TextSprite( game.Content.Load<SpriteFont>( "resultsFont" ), "", new Vector2( 540, 400 ) );

      spinner = new Sprite(game.Content.Load<Texture2D>(asset), new Vector2(495, 335 ));
      spinner.Center(true, true);
    }

    private void ChooseHint()
    {
      hint.Text = GetNextHint();
      hint.Position = new Vector2(640, 400);
      hint.Center();
      // The 0.5 s lockout keeps a held direction from flicking through hints.
      timeSinceHintChange = hintChangeTime;
    }

    private string GetNextHint()
    {
      string hint = "couldn't load hint.";
      // When every hint has been shown the list restarts with the current hint, so the same hint
      // never appears twice in a row. That needs at least two distinct hints, or the loop below
      // never ends.
      if (usedHints.Count >= hints.Length )
      {
        usedHints = new List<string>();
        usedHints.Add( this.hint.Text );
      }
      do
      {
        hint = this.hints[game.Random.Next( this.hints.Length )];
      } while (usedHints.Contains(hint));
      usedHints.Add( hint );
      return hint;
    }

    public override void Enter()
    {
      // The hint history resets on every entry, so the first hints shown after each load are never
      // repeats.
      usedHints = new List<string>();
      ChooseHint();
    }

    public override void Update(GameTime gameTime)
    {
      base.Update(gameTime);
      spinner.Rotation += spinSpeed;

      if (timeSinceHintChange > 0)
      {
        timeSinceHintChange -= (float)gameTime.ElapsedGameTime.TotalSeconds;
        if (timeSinceHintChange < 0)
        {
          timeSinceHintChange = 0;
        }
      }
      

      if (FinishedLoading)
      {
        if (player.PressedAction1)
        {
          game.ChangeScreen(Screens.Gameplay);
        }
      }
      // This static flag is written by the worker thread without locking or volatile. It is read
      // once per frame, and the spin reverses when it becomes true.
      if( ThreadedLoader.Finished )
      {
        FinishedLoading = true;
        spinSpeed = 0.1f;
      } 
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
      spriteBatch.Begin();
      base.Draw(spriteBatch);
      game.GraphicsDevice.Clear(Color.ForestGreen);
      background.Draw(spriteBatch);
      spinner.Draw(spriteBatch);
      if (FinishedLoading)
      {
        pressA.Draw( spriteBatch );
      }
      hint.Draw( spriteBatch );
      spriteBatch.End();
    }

    public override void Leave()
    {
      base.Leave();
    }

    public void StartLoad( LoadParams p )
    {
      
    }

    internal override void MoveUI( Direction currentDirection )
    {
      if (timeSinceHintChange <= 0)
      {
        if (currentDirection == Direction.Left || currentDirection == Direction.Right)
        {
          ChooseHint();
        }
      }
    }

    internal void LoadLevel(string zoneName, Zones zone, int numberOfLevels, int score )
    {
      FinishedLoading = false;
      // The flag is cleared before the thread starts, so a finished earlier load cannot count for
      // this one.
      ThreadedLoader.Finished = false;
      loader = new ThreadedLoader();
      thread = new Thread(new ParameterizedThreadStart(loader.DoWork));
      // zoneName and numberOfLevels are not passed on; the worker looks up the zone in
      // Info.ZonesInfo.
      thread.Start(new LoadParams(game, zone, score ));
    }

    public class ThreadedLoader
    {
      public static bool Finished = false;

      public void DoWork(object param)
      {
        Thread thisThread = Thread.CurrentThread;
        // SetProcessorAffinity exists only on Xbox 360 builds of XNA.
#if XBOX
        thisThread.SetProcessorAffinity(new int[] { 3 });
#endif

        LoadParams p = (LoadParams)param;

        GameManager game = p.game;
        Zones zone = p.zone;
        int score = p.score;

        // The worker replaces game.creature and the current level while the main thread keeps
        // running. Finished is set only after the creature is placed at the entrance.
        game.creature = new Creature(game, game.player);


        ZoneInfo zoneInfo = Info.ZonesInfo[zone];

        game.LoadZone(zoneInfo.FileHeader, zone, zoneInfo, zoneInfo.Levels, score );
        game.creature.SetPosition(game.CurrentLevel.Entrance.sprite.Position);

        game.creature.currentLevel = game.CurrentLevel;
        Finished = true;

      }
    }

    public class LoadParams
    {
      public GameManager game;
      public Zones zone;
      public int score;

      public LoadParams( GameManager game, Zones zone, int score )
      {
        this.game = game;
        this.zone = zone;
        this.score = score;
      }
    }
  }
}
