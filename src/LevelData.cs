/// <summary>
/// Level number and mode; a null next makes NextLevel return to the menu.
/// </summary>
[System.Serializable]
public class LevelData
{
    public int level;
    public GameMode mode;
    public LevelData next;

    public LevelData(int level, GameMode mode)
    {
        this.level = level;
        this.mode = mode;
    }
}
