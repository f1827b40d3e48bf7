/// <summary>
/// Settings of the running game.
/// </summary>
public class GameInformation
{
    private static GameInformation instance;

    public static GameInformation Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameInformation();
            }

            return instance;
        }
    }

    /// <summary>
    /// Whether a remembered user is logged in without asking.
    /// </summary>
    public bool AutoLogIn = true;
}
