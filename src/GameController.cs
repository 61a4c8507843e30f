using UnityEngine;

public class GameController : MonoBehaviour
{
    public static GameController instance;

    // Use this for initialization
    void Awake ()
    {
        MakeSingleton();
    }
	
	// Update is called once per frame
	void Update ()
    {
        
    }

    void MakeSingleton()
    {
        // A second copy from a reloaded scene destroys itself, so the first instance persists
        // across loads.
        if(instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
