/// <summary>
/// States of the game; Scenes.Build builds a boss scene only when the config maps that scene's name
/// to Boss.
/// </summary>
public enum GameState
{
    Menu,
    MainMenu,
    MainScreen,
    Normal,
    Tutorial,
    Dungeon,
    Invasion,
    Boss,
    Credits
}
