using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace taldemex
{
    /// <summary>
    /// The stairs of a floor: the entrance leads down, the exit leads up. A door under a block is
    /// covered, as a gem is, and can be used only once the block is broken and while it is open.
    /// </summary>
    class Door : Gem
    {
        public bool Open = true;

        /// <summary>
        /// What the creature's hitbox must overlap to use the door.
        /// </summary>
        public Rectangle Rectangle { get { return sprite.DrawRectangle; } }

        /// <summary>
        /// The position arrives in pixels, already scaled by the cell size.
        /// </summary>
        public Door(GameManager game, Doors doorType, Vector2 position)
            : base(game, doorType == Doors.Entrance ? BlockTypes.Entrance : BlockTypes.Exit, position)
        {
            string asset = doorType == Doors.Entrance ? "Tiles/Stairs_Down" : "Tiles/Stairs_Up";
            sprite = new Sprite(game.Content.Load<Texture2D>(asset), position);
            sprite.LayerDepth = 0.3f;
        }

        /// <summary>
        /// Turns the top floor's exit into the zone's star: the door closes and hides, and a star
        /// gem takes its place among that floor's pickups, covered if the door was.
        /// </summary>
        internal void MakeStar(GameManager game)
        {
            // The zone is still being built, so the top floor is its last level.
            Level level = game.CurrentZone.Levels[game.CurrentZone.Levels.Count - 1];

            Gem star = new Gem(game, BlockTypes.ExitStar, sprite.Position);
            star.CheckForSparkle(level.GetBlocks(star.sprite.GetCenter, 0));
            level.AddGem(star);

            Open = false;
            Covered = false;
            Active = false;
        }
    }
}
