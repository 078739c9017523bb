/*
 * Runs the in-game pause and win menus. Start shows the level's number within its difficulty from
 * the saved index "le", and Update opens the win menu once Winner.puzzleHasSolved is set. Puase
 * toggles the pause menu and time scale. NextLevel and Again reload this scene with time scale
 * back to 1, while SceneLoader and the last level's NextLevel return to scene 0 and request an
 * interstitial that shows itself once loaded.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PuaseMenu : MonoBehaviour
{
    public int level;

    /// <summary>
    /// Static so LevelManager can clear it when the level-select screen starts.
    /// </summary>
    public static bool gameIsPaused;
    public GameObject puaseMenuUI;
    public GameObject winnerMenuUI;

    public Game game;

    private InterstitialAd interstitial;

    public Text lvlNumber;
        void Start()
    {
       int lvl;
        lvl = PlayerPrefs.GetInt("le");
        // The saved index runs 0–143 over blocks of 48, so e.g. 50 % 48 = 2, plus one shows level
        // 3.
        lvl = lvl % 48;
        lvl++;
        lvlNumber.text = lvl.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        // This is polled every frame, and the flag stays set until SceneLoader, NextLevel or Again
        // clears it.
        if(Winner.puzzleHasSolved)
        {
            winnerMenuUI.SetActive(true);
        }

    }

    public void Resume()
    {
         puaseMenuUI.SetActive(false);
        Time.timeScale = 1f;
        gameIsPaused = false;
    }
    public void Puase()
    {
        if (gameIsPaused == false)
        {
            puaseMenuUI.SetActive(true);
            Time.timeScale = 0f;
            gameIsPaused = true;
        }
        else
        {
            puaseMenuUI.SetActive(false);
            Time.timeScale = 1f;
            gameIsPaused = false;
        }
        
    }
    public void SceneLoader()
    {
        winnerMenuUI.SetActive(false);
        Winner.puzzleHasSolved = false;
        Time.timeScale = 1f;
        RequestInterstitial();
        SceneManager.LoadScene(0);


    }

    public void NextLevel()
    {
        int lvl;
        lvl = PlayerPrefs.GetInt("le");
        lvl++;
        // 143 is the last hard level, so finishing it returns to scene 0 instead of saving index
        // 144.
        if (lvl == 144)
        {
            winnerMenuUI.SetActive(false);
            Winner.puzzleHasSolved = false;
            Time.timeScale = 1f;
            RequestInterstitial();
            SceneManager.LoadScene(0);
        }
        else
        {
            // Saved before reloading this scene so Start reads the new level from "le".
            PlayerPrefs.SetInt("le", lvl);
            winnerMenuUI.SetActive(false);
            Winner.puzzleHasSolved = false;
            Time.timeScale = 1f;
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        
        
    }
    public void Again()
    {
        // Unity keeps Time.timeScale across scene loads, so the 0 set by Puase must be undone
        // first.
        Time.timeScale = 1f;
        gameIsPaused = false;
        Winner.puzzleHasSolved = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    private void RequestInterstitial()
    {
       
        
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        // Any previous ad is destroyed before being replaced, so repeated calls do not stack ads.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        // The handler calls Show once loading finishes, so no separate show call is needed.
        interstitial.OnAdLoaded += HandleOnAdLoaded;
        interstitial.LoadAd(request);
    }
    public void HandleOnAdLoaded(object sender, System.EventArgs e)
    {
        Debug.Log("Handle");
        interstitial.Show();
    }


}
