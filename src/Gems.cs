namespace taldemex
{
    /// <summary>
    /// The kind of a collected gem, which decides its effect in Creature.PickUpGem.
    /// </summary>
    enum Gems
    {
        green,
        yellow,
        orange,
        red,
        black,
        blue,
        purple,
        white,
        diamond,
        lightGreen,
        star
    }
}
