namespace taldemex
{
    /// <summary>
    /// Bit flags for the three stars a zone can give; Player.Stars keeps them OR'd per save slot.
    /// </summary>
    [System.Flags]
    enum Stars
    {
        None = 0,
        First = 1,
        Second = 2,
        Third = 4
    }
}
