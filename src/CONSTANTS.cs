/*
 * Shared static sizes for the screen and the block grid; Pickup multiplies its grid location by
 * BLOCK_SIZE to get pixels.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace taldemex
{
  class CONSTANTS
  {
    static public int SCREEN_WIDTH = 1280;
    static public int SCREEN_HEIGHT = 720;
    /// <summary>
    /// Sixty pixels per grid cell, so grid position (2, 3) becomes pixel (120, 180).
    /// </summary>
    static public int BLOCK_SIZE = 60;
    static public int TIMER_MULTIPLIER = 50;
  }
}
