/*
 * Animates a wave texture from the player's settings. Frequency sets the texture's repeat and how
 * fast it scrolls, and amplitude sets the object's height.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveLooperScript : MonoBehaviour
{
    //private variables
    [SerializeField] PlayerScript pscript;
    Material mat;
    Vector2 offset;

    //public variables
    public float speedMax = 0.3f;

    public float speed;
    public float amp;
    public float freq;

    public float ampMax;
    public float freqMax;

    void Start ()
    {
        mat = GetComponent<Renderer>().material;
        offset = mat.GetTextureOffset("_MainTex");

        ampMax = pscript.ampMax;
        freqMax = pscript.freqMax;
    }

    void Update ()
    {
        amp = pscript.amp;
        freq = pscript.freq;

        //change texture to change frequency
        mat.SetTextureScale("_MainTex", new Vector2(Mathf.Lerp(0.3f,4f,freq/freqMax),1f));

        // At 20000 Hz the texture repeats 4 times and scrolls at 0.3; near 0 Hz it repeats 0.3
        // times and scrolls at 0.03.
        speed = speedMax * Mathf.Lerp(0.1f, 1f, freq/freqMax);

        //change size to change amplitude
        transform.localScale = new Vector2(transform.localScale.x, Mathf.Lerp(0.2f,1f,amp/ampMax));

        // Scaled by deltaTime, so the scroll speed is per second and stops while paused.
        offset.x += speed * Time.deltaTime;
        mat.SetTextureOffset("_MainTex", offset);
    }
}
