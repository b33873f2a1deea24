namespace taldemex
{
    /// <summary>
    /// Everything a level sheet pixel can stand for: doors, blocks, gems and background tiles.
    /// </summary>
    enum BlockTypes
    {
        None,
        Entrance,
        Exit,
        Blocker,
        FakeBlocker,
        GrayBlock,
        GreenBlock,
        YellowBlock,
        OrangeBlock,
        RedBlock,
        BlackBlock,
        ExplosiveBlock,
        GreenGem,
        YellowGem,
        OrangeGem,
        RedGem,
        BlackGem,
        BlueGem,
        PurpleGem,
        WhiteGem,
        DiamondGem,
        LightGreen,
        ExitStar,
        GrayBackground,
        GreenBackground,
        YellowBackground,
        OrangeBackground,
        RedBackground,
        BlackBackground
    }
}
