/*
 * Sizes this object's 2D box collider to the area the main camera shows, and destroys any object
 * tagged Bullet when it leaves that box.
 */
using UnityEngine;

public class BulletCollectorScript : MonoBehaviour
{
    BoxCollider2D box;

    // Use this for initialization
    void Awake()
    {
        InitiateVariables();
    }

    void Start()
    {
        // orthographicSize is half the visible height, so a size of 5 on a 16:9 screen gives a box
        // about 17.8 wide and 10 high.
        float worldScreenHeight = Camera.main.orthographicSize * 2f;
        float worldScreenWidth = worldScreenHeight * Screen.width / Screen.height;
        box.size = new Vector2(worldScreenWidth, worldScreenHeight);
    }

    void InitiateVariables()
    {
        box = GetComponent<BoxCollider2D>();
    }

    void OnTriggerExit2D(Collider2D target)
    {
        if (target.CompareTag("Bullet"))
        {
            Destroy(target.gameObject);
        }
    }
}
