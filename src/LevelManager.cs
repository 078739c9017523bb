/*
 * Drives the level-select screen. LoadData reads each difficulty's saved unlock index from
 * PlayerPrefs, and Start disables the level buttons, then enables those up to each index.
 * levelToLoad saves the chosen level under the key "le" and loads the next scene in build order.
 * Buttons form three blocks of 48: easy 0–47, normal 48–95, hard 96–143.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Static fields, so their values outlive scene loads without needing an instance.
/// </summary>
public class ApplicationModel
{

    public static int currentLevel;
    public static bool Lock;

}
public class LevelManager : MonoBehaviour
{
    private int counter = 1;
    public int level;
    public Button[] levelBtn;
    private bool level0=true;
    int levelPassed;

    public Game game;
    public ApplicationModel state;

    int easyLevelLock;
    int normalLevelLock;
    int hardLevelLock;


    // Start is called before the first frame update
    void Start()
    {
        PuaseMenu.gameIsPaused = false;

        // Must run before the unlock loops, which read the three lock fields it sets.
        LoadData();
        
        game = Camera.main.GetComponent<Game>();


        levelPassed = PlayerPrefs.GetInt("LevelPassed");
        state = new ApplicationModel();

        for (int i = 0; i < 48; i++)
        {
            levelBtn[i].interactable = false;
        }
        for (int i = 48; i < 96; i++)
        {
            levelBtn[i].interactable = false;
        }
        for (int i = 97; i < 144; i++)
        {
            levelBtn[i].interactable = false;
        }

       
        // The stored value is one below the last button to enable; with no save, -1 becomes 0 and
        // only button 0 is enabled.
        easyLevelLock++;
        Debug.Log("easyLevelLock  is "+easyLevelLock);
        for (int i = 0; i <= easyLevelLock; i++)
        {
            levelBtn[i].interactable = true;
        }

        normalLevelLock++;
        for (int i = 48; i <= normalLevelLock; i++)
        {
            levelBtn[i].interactable = true;

        }

        hardLevelLock++;
        // The break caps the hard block at index 143, e.g. a stored 150 becomes 151 and the loop
        // stops at 144.
        for (int i = 96; i <= hardLevelLock; i++)
        {
            if (i == 144)
            {
                break;

            }
            levelBtn[i].interactable = true;

        }

    }

    public void levelToLoad(int level)
    {
        
        // PuaseMenu reads this key back in the game scene.
        PlayerPrefs.SetInt("le", level);
        ApplicationModel.Lock = true;


        LoadNextScene();

        

    }

    public void LoadNextScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        level0 = false;
    }

    public void LoadData()
    {
        // Defaults sit one below each block's first button (-1, 47, 95), so a fresh install
        // unlocks one level per difficulty.
        easyLevelLock = PlayerPrefs.GetInt("EasyLevelLock",-1);
       normalLevelLock=  PlayerPrefs.GetInt("NormalLevelLock",47);
        hardLevelLock = PlayerPrefs.GetInt("HardLevelLock", 95);

    }


}
