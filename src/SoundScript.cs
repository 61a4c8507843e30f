/*
 * Runs one sound bullet fired by GunScript. Awake copies the gun's angle and the player's amp and
 * freq at the moment of spawning. Start sets the size and velocity. Each physics step shrinks it
 * until it is destroyed. Door triggers switch off its solid collider for matching frequencies, and
 * any collision plays a hit animation before the bullet is removed.
 */
using UnityEngine;
using System.Collections;

public class SoundScript : MonoBehaviour
{
    //private variables
    Animator anim;
    Rigidbody2D myBody;
    Transform myTrans;
    Transform myTransPlayer;
    PlayerScript pscript;

    [SerializeField] BoxCollider2D collide;
    [SerializeField] BoxCollider2D trigger;

    //public variables
    public float gunAngle;
    public float amp;
    public float ampMax;
    public float freq;
    public float speed = 500f;
    public float disrate = 0.08f;

    // Use this for initialization
    void Awake()
    {
        InitializeVariables();

        // Read in Awake, which runs during Instantiate, so the angle is the gun's angle at the
        // moment of firing.
        gunAngle = myTrans.rotation.eulerAngles.z;
        amp = pscript.amp;
        ampMax = pscript.ampMax;
        freq = pscript.freq;
    }

    void Start()
    {
        // amp 5 of 10 gives a scale of 3.5.
        transform.localScale = new Vector2(1f, 1f)*Mathf.Lerp(2f, 5f, amp / ampMax);

        float direct = myTransPlayer.localScale.x;
        if(direct > 0)
        {
            myBody.velocity = new Vector2(Mathf.Cos(gunAngle*(Mathf.Deg2Rad)), Mathf.Sin(gunAngle * (Mathf.Deg2Rad))) * speed;
        }
        else
        {
            // Mirrors the angle to match the gun's left-facing rotation, so 30 degrees becomes a
            // heading of 150.
            myBody.velocity = new Vector2(Mathf.Cos((180-gunAngle) * (Mathf.Deg2Rad)), Mathf.Sin((180-gunAngle) * (Mathf.Deg2Rad))) * speed;
        }
        
    }

    void FixedUpdate()
    {
        // At 0.08 per step, a scale of 3.5 drops below 1 after 32 steps.
        transform.localScale = new Vector2(transform.localScale.x - disrate, transform.localScale.y - disrate);
        if (transform.localScale.x < 1)
        {
            Destroy(this.gameObject);
        }
    }

    void InitializeVariables()
    {
        //private
        anim = GetComponent<Animator>();
        myBody = GetComponent<Rigidbody2D>();
        myTrans = GameObject.FindGameObjectWithTag("Gun").GetComponent<Transform>();
        myTransPlayer = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        pscript = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
    }

    void OnTriggerEnter2D(Collider2D target)
    {
        // Red doors accept 2500 to 5500 Hz and blue doors 12500 to 17500 Hz. The solid collider is
        // off while inside a matching door and back on when leaving it.
        if(freq >= 2500 && freq <= 5500 && target.tag == "Red Door")
        {
            collide.enabled = false;
        }
        if(freq >= 12500 && freq <= 17500 && target.tag == "Blue Door")
        {
            collide.enabled = false;
        }
    }

    void OnTriggerExit2D(Collider2D target)
    {
        if(freq >= 2500 && freq <= 5500 && target.tag == "Red Door")
        {
            collide.enabled = true;
        }
        if(freq >= 12500 && freq <= 17500 && target.tag == "Blue Door")
        {
            collide.enabled = true;
        }
    }

    void OnCollisionEnter2D(Collision2D target)
    {
        // Any collision starts the hit animation and removal after 0.3 real seconds.
        StartCoroutine(SoundHit());
    }

    IEnumerator SoundHit()
    {
        anim.SetBool("Hit", true);
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + (0.3f))
        {
            yield return null;
        }
        Destroy(this.gameObject);
    }
}
