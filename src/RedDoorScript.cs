/*
 * Lets a bullet whose frequency is from 2500 to 5500 pass through this door by ignoring collisions
 * between the two colliders, and destroys any other bullet that hits it.
 */
using UnityEngine;

public class RedDoorScript : MonoBehaviour
{

    float freq;

    void OnCollisionEnter2D(Collision2D target)
    {
        if (target.gameObject.tag == "Bullet")
        {
            // Collisions for this pair are turned back on before the frequency is checked. Bullets
            // must carry SoundScript.
            Physics2D.IgnoreCollision(target.gameObject.GetComponent<Collider2D>(), GetComponent<Collider2D>(), false);
            freq = target.gameObject.GetComponent<SoundScript>().freq;
            Debug.Log(freq);
            if (freq >= 2500 && freq <= 5500)
            {
                Physics2D.IgnoreCollision(target.gameObject.GetComponent<Collider2D>(), GetComponent<Collider2D>(), true);
            }
            else
            {
                Destroy(target.gameObject);
            }
        }
    }
}
