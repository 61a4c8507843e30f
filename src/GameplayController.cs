/*
 * Runs one level: it counts targets, shows the time taken and the total power used, and handles
 * pause, game over and victory screens. Other scripts reach it through the static instance.
 * PlayerScript and GunScript read isDead and isPaused, and report spent power and death to it.
 * TargetScript reports hits, and victory follows once the hit count reaches the total counted in
 * Awake. Pausing and both end screens stop the game by setting Time.timeScale to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameplayController : MonoBehaviour
{
    /// <summary>
    /// Only the first controller to wake is stored here; later ones leave it unchanged.
    /// </summary>
    public static GameplayController instance;

    //public variables

    public int targetTotal;
    public int timeSpent;
    public int powerUsed;
    public bool isDead;
    public bool isPaused;

    //private variables
    [SerializeField]    Text targetText;
    [SerializeField]    Text causeOfDeathText;
    [SerializeField]    Text timeText;
    [SerializeField]    Text powerUsedText;
    [SerializeField]    Text gameOverScoreText;
    [SerializeField]    Text victoryScoreText;
    [SerializeField]    GameObject pausePanel;
    [SerializeField]    GameObject gameOverPanel;
    [SerializeField]    GameObject victoryPanel;

    // Use this for initialization
    void Awake ()
    {
        MakeInstance();
        // Counts the Target-tagged objects present at load. With none, the next call finds 0 equal
        // to 0 and shows victory at once.
        targetTotal = GetTargetCount();
        SetTargetCount(0, targetTotal);
        SetPowerUsed(0);
    }

    void Update ()
    {
        // Escape is ignored after death or victory, so neither end screen can be unpaused.
        if(!isDead && Input.GetKeyDown(KeyCode.Escape))
        {
            if(!isPaused)
            {
                PauseGame();
            }
            else
            {
                ResumeGame();
            }
        }
    }

    void FixedUpdate ()
    {
        // Rounded to whole seconds, so 12.6 seconds shows as 13.
        timeSpent = Mathf.RoundToInt(Time.timeSinceLevelLoad);
        SetTimeSpent(timeSpent);
    }

    void MakeInstance()
    {
        if(instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Adds to a running total, rounding each amount first, so spending 33.4 adds 33.
    /// </summary>
    public void SetPowerUsed(float power)
    {
        powerUsed = powerUsed + Mathf.RoundToInt(power);
        powerUsedText.text = "Power Used: " + powerUsed;
    }

    public void SetTimeSpent(int timeSpent)
    {
        // For 125 seconds, seconds is 5, and integer division gives 2 minutes, so the text reads
        // 2:5 with no zero padding.
        int seconds = timeSpent % 60;
        float minutes = Mathf.Floor(timeSpent/60);
        timeText.text = "Time: " + minutes + ":" + seconds;
    }

    public int GetTargetCount()
    {
        return GameObject.FindGameObjectsWithTag("Target").Length;
    }

    public void SetTargetCount(int targetCount, int targetTotal)
    {
        targetText.text = targetCount + "/" + targetTotal;

        // Victory fires only on an exact match between the count reported and the total.
        if (targetCount == targetTotal)
        {
            Victory();
        }
    }

    

    public void PauseGame()
    {
        Time.timeScale = 0;
        pausePanel.SetActive(true);
        isPaused = true;
    }

    public void ResumeGame()
    {
        Time.timeScale = 1;
        pausePanel.SetActive(false);
        isPaused = false;
    }

    public void RestartGame()
    {
        // timeScale is global and stays set across scene loads, so it is reset to 1 before
        // loading.
        Time.timeScale = 1;
        Application.LoadLevel("Level_1");
    }

    public void GoToMenu()
    {
        Time.timeScale = 1;
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// Sets isDead so that Escape stops working, freezes time and shows the final time and power.
    /// Only cause 0 writes a cause-of-death message.
    /// </summary>
    public void GameOver(int cause, float reason)
    {
        isDead = true;
        Time.timeScale = 0;
        gameOverPanel.SetActive(true);
        int seconds = timeSpent % 60;
        float minutes = Mathf.Floor(timeSpent / 60);
        gameOverScoreText.text = "Time: " + minutes + ":" + seconds +
                                  "\nPower Used: " + (powerUsed);

        //logic for the cause of death
        if(cause == 0)
        {
            // The impact speed is scaled by 5 for display, so a relative velocity of 4.2 shows as
            // 21 mph.
            causeOfDeathText.text = "Crashing into the Earth at a breakneck speed of " + (Mathf.RoundToInt(reason*5))+"mph" + "\n" + "ouch...";
        }
    }

    public void Victory()
    {
        // isDead is set on victory too, which blocks the Escape handling in Update.
        isDead = true;
        Time.timeScale = 0;
        victoryPanel.SetActive(true);
        int seconds = timeSpent % 60;
        float minutes = Mathf.Floor(timeSpent / 60);
        victoryScoreText.text = "Time: " + minutes + ":" + seconds +
                                  "\nPower Used: " + (powerUsed);
    }
}
