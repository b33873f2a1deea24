namespace taldemex
{
    /// <summary>
    /// One value per screen GameManager keeps in ScreenDict.
    /// </summary>
    enum Screens
    {
        Intro,
        Title,
        Main,
        Options,
        Credits,
        Pause,
        PauseOptions,
        Gameplay,
        ZoneSelect,
        Results,
        DevicePull,
        LeaveConfirmation,
        QuitConfirmation,
        Loading
    }
}
