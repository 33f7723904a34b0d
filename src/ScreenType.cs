/// <summary>
/// The screen the UI is on; BackButtonTouched chooses its action from this value.
/// </summary>
public enum ScreenType
{
    MainMenuScreen,
    PlayScreen,
    PlayPausedScreen,
    WorkshopScreen,
    GifRecorderScreen,
    SettingsScreen,
    AboutScreen,
    LevelPacksScreen,
    LevelsScreen
}
