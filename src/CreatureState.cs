namespace taldemex
{
    /// <summary>
    /// The creature's current power, or Normal; Dead once it has died.
    /// </summary>
    enum CreatureState
    {
        Normal,
        Dead,
        Berserk,
        Shockwave,
        Whirlwind
    }
}
