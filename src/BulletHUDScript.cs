using UnityEngine;
using UnityEngine.UI;

public class BulletHUDScript : MonoBehaviour
{

    //private variables
    [SerializeField] PlayerScript pscript;
    Image im;

    //public variables
    public float amp;
    public float ampMax;

    void Awake ()
    {
        // Reads the max from the player in Awake, so the player's value must be set in the
        // inspector rather than in its own Awake.
        ampMax = pscript.ampMax;
        im = GetComponent<Image>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        amp = pscript.amp;

        // Scales the 32x14 icon from 1x to 1.4x over the amp range, e.g. amp 5 of 10 gives 1.2x.
        im.rectTransform.sizeDelta = new Vector2(32f, 14f)*Mathf.Lerp(1f, 1.4f, amp/ampMax);
    }
}
