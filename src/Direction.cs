namespace taldemex
{
    /// <summary>
    /// A menu or movement direction; None when nothing is held.
    /// </summary>
    enum Direction
    {
        None,
        Up,
        Down,
        Left,
        Right
    }
}
