namespace taldemex
{
    /// <summary>
    /// The two stairs of a floor: the entrance leads down a floor, the exit leads up.
    /// </summary>
    enum Doors
    {
        Entrance,
        Exit
    }
}
