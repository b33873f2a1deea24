namespace taldemex
{
    /// <summary>
    /// The zones in play order. The value is the zone's save slot in Player.Scores and Player.Stars.
    /// </summary>
    public enum Zones
    {
        Debug = 0,
        Tutorial = 1,
        One = 2,
        Two = 3,
        Three = 4,
        Four = 5,
        Five = 6,
        Six = 7,
        Seven = 8,
        Eight = 9
    }
}
