/// <summary>
/// Holds static game state: a puzzle-solved flag, a next counter and three level-lock values.
/// </summary>
public class Winner
{
    public static bool puzzleHasSolved = false;

    public static int next=0;
    public static int easyLvlLock = -1;
    public static int normalLvlLock = 47;
    public static int hardLvlLock = 95;

    

}
