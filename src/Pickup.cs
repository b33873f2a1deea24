/*
 * Serves as the base for collectible items: it loads a placeholder sprite at a grid location
 * scaled to pixels. Update and Draw act only while Active is set. Collect and CheckForSparkle do
 * nothing here and are overridden by subclasses.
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
  class Pickup
  {
    public Sprite sprite;
    public bool Active = true;
    public Pickup( GameManager game, BlockTypes blockType, Vector2 location )
    {
      // Grid to pixels: location (2, 3) becomes (120, 180).
      location *= CONSTANTS.BLOCK_SIZE;

      string asset = "blankBlock";

      sprite = new Sprite(game.Content.Load<Texture2D>(asset), location);
      sprite.LayerDepth = 0.5f;
    }

    public virtual void Update(GameTime gameTime)
    {
      if (Active)
      {
        sprite.Update(gameTime);
      }
    }

    public virtual void Draw( SpriteBatch spriteBatch )
    {
      if (Active)
      {
        sprite.Draw(spriteBatch);
      }
    }

    public virtual void Move( Vector2 direction )
    {
      sprite.Position += direction;
    }

    public virtual void Collect( Creature creature )
    {

    }

    public virtual void CheckForSparkle( List<Block> blocks )
    {

    }

    /// <summary>
    /// After Unload the sprite is null, and Move, Update and Draw all use it, so the pickup must
    /// not be used again.
    /// </summary>
    internal void Unload()
    {
      sprite = null;
    }
  }
}
