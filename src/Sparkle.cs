/*
 * Plays a two-frame twinkle that repeats. Each Sparkle waits a random number of whole seconds,
 * shows frame 0, then frame 1 after 0.3 s, then hides after another 0.3 s and waits again. A cue
 * plays whenever the creature is within 1000 pixels as a cycle starts. No new cycle begins while
 * the game is ending. Draw shows the sprite only mid-cycle and while Visible.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace taldemex
{
  class Sparkle
  {
    GameManager game;
    public Sprite sprite;

    float timer;
    int Period;
    bool Active;
    float shortPeriod = 0.3f;


    public bool Visible = true;



    public Sparkle( GameManager game, Vector2 position )
    {
      this.game = game;
      sprite = new Sprite(game.Content.Load<Texture2D>("Gems/Gem_Sparkle"), position );
      sprite.SetNumberOfHorizontalFrames( 2 );
      // Random.Next excludes its upper bound, so the wait is 5 to 9 seconds.
      Period = game.Random.Next( 5, 10 );
      timer = Period;
    }

    public void Update( GameTime gameTime )
    {
      // The timer counts down during both waiting and twinkling.
      timer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
      if (Active)
      {
        if (timer <= 0)
        {
          // With two frames, one step to the second frame is allowed; a second step passes it
          // and ends the cycle.
          sprite.SourceRectangle.X += sprite.FrameWidth;
          if (sprite.SourceRectangle.X >= 2 * sprite.FrameWidth)
          {
            timer = Period;
            Active = false;
          }
          else
          {
            timer = shortPeriod;
          }
        }
      }
      else
      {
        // While the game is ending the timer keeps falling, but no new cycle starts.
        if ( !game.GameEnding )
        {
          if (timer <= 0)
          {
            Active = true;
            timer = shortPeriod;
            // Each cycle restarts from the first frame.
            sprite.SourceRectangle.X = 0;
            if( Vector2.Distance( game.creature.Center, sprite.GetCenter ) < 1000 )
            {
              game.PlayCue( "Sparkles" );
            }
          }
        }
      }
    }

    public void Draw( SpriteBatch spriteBatch )
    {
      if (Active && Visible)
      {
        sprite.Draw(spriteBatch);
      }
    }
  }
}
