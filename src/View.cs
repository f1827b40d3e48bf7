/// <summary>
/// The views of the main menu. MainMenue is the start view and also means "no particular view".
/// </summary>
public enum View
{
    MainMenue = 0,
    LevelSelection,
    Friends
}
