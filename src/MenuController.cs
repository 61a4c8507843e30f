/*
 * Carries the main menu's actions: it keeps the first instance in a static field, loads Level_1 to
 * start and quits the application.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {

    public static MenuController instance;

	// Use this for initialization
	void Awake ()
    {
        MakeInstance();
	}

    void MakeInstance()
    {
        if(instance == null)
        {
            instance = this;
        }
    }

    public void StartGame()
    {
        Application.LoadLevel("Level_1");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
