/*
 * Handles a collectible gem that moves through three states: Idle, Floating and Moving. While
 * Idle, a solid block over it marks it Covered and shows a sparkle, and a covered gem cannot be
 * collected. Collect halves the gem and makes it hover above the creature for one second. After
 * that, yellow, green, orange, red and black gems end at once. Other gems double in size and fly
 * toward a per-type screen target, shrinking until they arrive, while the star keeps growing in
 * place. Draw shows only idle gems, and DrawUI shows gems that have been picked up.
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
  class Gem:Pickup
  {
    GameManager game;
    public bool Covered;
    public Gems type;

    /// <summary>
    /// True from Collect onward, even after Active has been cleared.
    /// </summary>
    public bool PickedUp { get { return state != GemState.Idle; } }

    float speed = 1.0f;
    
    Sparkle sparkle;

    enum GemState { Idle, Floating, Moving }

    Block block;

    Vector2 destination;

    /// <summary>
    /// Seconds spent hovering above the creature; StopHovering zeroes it.
    /// </summary>
    float floatingTimer = 1.0f;

    GemState state;

    public Gem( GameManager game, BlockTypes blockType, Vector2 position )
      :base(game, blockType, position )
    {
      this.game = game;

      // Fallback target, used only by types the switch below does not set.
      destination = new Vector2(1100, 250);
      string asset;

      // The five column gems stack at x 925, 30 pixels apart from y 226, so red (step 3) targets
      // (925, 316).
      int x = 925;
      int y = 226;
      int yStep = 30;

      switch (blockType)
      {
        case BlockTypes.GreenGem: asset = "Gems/Gem_Emerald_Green"; type = Gems.green;
          destination = new Vector2(x, y);
          break;
        case BlockTypes.YellowGem: asset = "Gems/Gem_Citrine_Yellow"; type = Gems.yellow;
          destination = new Vector2(x, y + yStep);
          break;
        case BlockTypes.OrangeGem: asset = "Gems/Gem_Topaz_Orange"; type = Gems.orange;
          destination = new Vector2(x, y + yStep * 2);
          break;
        case BlockTypes.RedGem: asset = "Gems/Gem_Ruby_Red"; type = Gems.red;
          destination = new Vector2(x, y + yStep * 3);
          break;
        case BlockTypes.BlackGem: asset = "Gems/Gem_Quartz_Rainbow"; destination = new Vector2(x, y + yStep * 4); type = Gems.black;
          break;
        case BlockTypes.BlueGem: asset = "Gems/Gem_Sapphire_Blue"; type = Gems.blue; 
          destination = new Vector2(80, 110); 
          break;
        case BlockTypes.PurpleGem: asset = "Gems/Gem_Amethyst_Purple"; type = Gems.purple; destination = new Vector2(80, 110);
          break;
        case BlockTypes.WhiteGem: asset = "Gems/Gem_Opal_White"; type = Gems.white; 
          destination = new Vector2(1210, 60);
          break;
        case BlockTypes.DiamondGem: asset = "Gems/Gem_Diamond_Clear"; type = Gems.diamond; 
          destination = new Vector2(80, 110);
          break;
        case BlockTypes.LightGreen: asset = "Gems/Gem_LightGreen"; type = Gems.lightGreen;
          destination = new Vector2( CONSTANTS.SCREEN_WIDTH /2 + 50, 60 ); 
          break;
        case BlockTypes.ExitStar: asset = "Gems/Star_Gold"; type = Gems.star; 
          destination = new Vector2(CONSTANTS.SCREEN_WIDTH / 2, CONSTANTS.SCREEN_HEIGHT / 2 ); 
          break;
        default: asset = "testDrop";
          break;
      }

      // Replaces the placeholder sprite built by Pickup. The position here is used as given and is
      // not scaled by BLOCK_SIZE.
      sprite = new Sprite(game.Content.Load<Texture2D>(asset), position);
      sprite.LayerDepth = 0.3f;
      // The sparkle starts at the gem's position, and Move shifts both together.
      sparkle = new Sparkle(game, sprite.Position);
      sparkle.sprite.LayerDepth = 0.9f;

    }

    /// <summary>
    /// Any intersecting block marks the gem Covered, and the last such block in the list is kept.
    /// This method never clears Covered; Update does that.
    /// </summary>
    public override void CheckForSparkle( List<Block> blocks )
    {
      foreach (Block block in blocks)
      {
        if (block.HitRectangle.Intersects(sprite.DrawRectangle))
        {
          Covered = true;
          this.block = block;
        }
      }
    }


    public override void Update( GameTime gameTime )
    {
      base.Update( gameTime );
      if (Active)
      {
        switch (state)
        {
          case GemState.Idle:
            // Once the remembered block is no longer solid, the gem is uncovered.
            if( block != null && !block.Solid )
            {
              Covered = false;
            }
            if (Covered)
            {
              sparkle.Update( gameTime );
              if (!block.Solid)
              {
                Covered = false;
                sparkle.Visible = false;
              }
            }
            break;

          case GemState.Moving:
            // The star never arrives anywhere. It grows by 10% each Update with integer
            // truncation, so a width of 60 becomes 66 and then 72.
            if (type == Gems.star)
            {
              sprite.Width = (int)(sprite.Width * 1.1f);
              sprite.Height = (int)(sprite.Height * 1.1f);
            }
            else
            {
              // The flight ends within 30 pixels of the target.
              if (Vector2.Distance(sprite.Position, destination) > 30)
              {
                // Speed rises 0.5 each Update and each step is speed times 1% of the remaining
                // gap, so the first step covers 1.5% of it.
                speed += 0.5f;
                Vector2 direction = destination - sprite.Position;
                direction *= 0.01f;
                // The sprite shrinks 1% around its current center before the step, so the
                // shrinking does not shift it.
                Vector2 center = sprite.GetCenter;
                sprite.Width = (int)(0.99f * sprite.Width);
                sprite.Height = (int)(0.99f * sprite.Height);
                sprite.Position.X = center.X - sprite.Width / 2;
                sprite.Position.Y = center.Y - sprite.Height / 2;
                sprite.Position += speed * direction;
              }
              else
              {
                // On arrival the creature UI is refreshed and the gem stops updating and drawing.
                game.creature.RefreshUI();
                Active = false;
              }
            }
            
            break;

          case GemState.Floating:
            // A non-star gem tracks the creature, 60 pixels above and 22 pixels left of its
            // center.
            if (type != Gems.star)
            {
              sprite.Position = game.creature.sprite.GetCenter;
              sprite.Position.Y -= 60;
              sprite.Position.X -= 22;
            }
            floatingTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (floatingTimer <= 0)
            {
              state = GemState.Moving;
              // Gems outside the five column types double in size, undoing the halving from
              // Collect, and then fly. The five column types end here without flying.
              if (type != Gems.yellow && type != Gems.green
                && type != Gems.red && type != Gems.black && type != Gems.orange)
              {
                sprite.Height *= 2;
                sprite.Width *= 2;
              }
              else
              {
                game.creature.RefreshUI();
                Active = false;
                state = GemState.Moving;
              }
            }
            break;
            
        }
      }
    }

    public override void Draw( SpriteBatch spriteBatch )
    {
      if (!PickedUp )
      {
        if (Covered)
        {
          sparkle.Draw(spriteBatch);
        }
        base.Draw(spriteBatch);
      }
    }

    /// <summary>
    /// Draws only gems that have been picked up. The star is drawn with DrawWithoutCentering; the
    /// other types use the base Draw, which skips them once Active is false.
    /// </summary>
    public void DrawUI( SpriteBatch spriteBatch )
    {
      if (PickedUp)
      {
        if (type == Gems.star)
        {
          if (state != GemState.Idle)
          {
            sprite.DrawWithoutCentering(spriteBatch);
          }
        }
        else
        {
          base.Draw(spriteBatch);
        }
      }
    }

    /// <summary>
    /// Keeps the sparkle aligned with the gem.
    /// </summary>
    public override void Move( Vector2 direction )
    {
      sparkle.sprite.Position += direction;
      base.Move( direction );
    }

    public override void Collect( Creature creature )
    {
      // A gem can be collected only once, and never while a block covers it.
      if (state == GemState.Idle && !Covered)
      {
        base.Collect( creature );
        state = GemState.Floating;
        game.creature.RefreshUI();
        creature.PickUpGem( this );
        sprite.LayerDepth = 1;

        // The gem is halved around its center: a sprite 60 wide becomes 30 wide and its left edge
        // moves 15 pixels right.
        if (type != Gems.star)
        {
          Vector2 center = sprite.GetCenter;
          sprite.Width /= 2;
          sprite.Height /= 2;
          sprite.Position.X = center.X - sprite.Width / 2;
          sprite.Position.Y = center.Y - sprite.Height / 2;
        }
      }
    }

    public bool StoppedHovering
    {
      get
      {
        return state == GemState.Moving;
      }
    }

    /// <summary>
    /// Hovering ends on the next Update, when floatingTimer is found at or below zero.
    /// </summary>
    internal void StopHovering()
    {
      floatingTimer = 0;
    }

    public bool IsIdle
    {
      get { return state == GemState.Idle; }
    }

    /// <summary>
    /// Ends any gem that has been picked up; idle gems are left as they are.
    /// </summary>
    internal void Finish()
    {
      if (state != GemState.Idle)
      {
        Active = false;
        state = GemState.Moving;
      }
    }
  }
}
