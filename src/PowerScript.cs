using UnityEngine;
using UnityEngine.UI;

public class PowerScript : MonoBehaviour
{

    //private variables
    [SerializeField] PlayerScript pscript;
    Image im;

    //public variables
    public float powerMeter;
    public float powerMeterMax;

    // Use this for initialization
    void Awake ()
    {
        powerMeterMax = pscript.powerMeterMax;
        im = GetComponent<Image>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        powerMeter = pscript.powerMeter;

        // Pulls the right edge in by up to 49 units as power drops, e.g. a half meter gives -24.5.
        im.rectTransform.offsetMax = new Vector2((1-powerMeter/powerMeterMax)*-49f, im.rectTransform.offsetMax.y);      

    }
}
