/*
 * Controls the player. Update reads input: Q and E change the frequency (or the amplitude while
 * Shift is held), and Space sets a jump flag. FixedUpdate then walks, jumps or rocket-jumps,
 * charges power for shots, enables or disables shooting, and sets the jump cost and force from the
 * amplitude. A coroutine refills the power meter over real time. GunScript, SoundScript and the
 * HUD read freq, amp and the meter from here, and GameplayController receives power use and death.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PlayerScript : MonoBehaviour
{

    //private variables
    Rigidbody2D myBody;
    Animator anim;
    [SerializeField] Animator animboost;
    [SerializeField] GunScript gscript;
    [SerializeField] Text waveInfoText;

    //public variables
    public bool canRocketJump = false;
    public bool didShoot = false;
    public bool canShoot = false;

    public bool isMovingPos = false;
    public bool isMovingNeg = false;

    public bool isJumping = false;

    public bool isDead = false;
    public bool isPaused = false;

    /// <summary>
    /// Impact speed of the last ground hit, passed to GameOver for its message.
    /// </summary>
    public float relVel;

    public float moveForce = 20f;
    public float jumpForce = 300f;
    public float rocketJumpForce = 600f;
    public float maxVelocity = 4f;
    public float deadVelocity = 3.8f;

    public float rocketJumpForceMax = 800f;
    public float rocketJumpForceMin = 300f;

    public float powerMeterMax = 100f;
    public float powerMeter = 50f;

    public float rechargeRate = 10f;

    public float jumpCost = 33f;
    public float jumpCostMin = 10f;
    public float jumpCostMax = 50f;

    public float freq = 20f; //in hertz
    public float amp = 60f; //in dB
    public float dfreq1 = 100f; //in hertz
    public float damp1 = 10f; //in dB

    public float freqMax = 20000f;
    public float freqMin = 20f;

    public float ampMax = 10f;
    public float ampMin = 1f;

    public bool grounded = true;


    void Awake()
    {
        InitiateVariables();
    }
    void Start()
    {
        StartCoroutine(ChargePower());
    }

    void Update()
    {
        ChangeFreqAmp();
        CheckIfJumped();
        isPaused = GameplayController.instance.isPaused;
    }

    void FixedUpdate()
    {
        CheckAlive();
        PlayerWalkKeyboard();
        CheckPlayerShot();
        CheckPower();
        UpdateFreqAmp();
    }
    void CheckAlive()
    {
        if(isDead)
        {
            // GameOver sets timeScale to 0, which stops FixedUpdate, so this does not keep
            // repeating.
            GameplayController.instance.GameOver(0, relVel);
        }
    }
    void CheckPlayerShot()
    {
        // Takes the gun's flag, spends one jumpCost and clears this copy, which GunScript then
        // copies back.
        didShoot = gscript.didShoot;
        if (didShoot)
        {
            didShoot = false;
            powerMeter = powerMeter - jumpCost;
            GameplayController.instance.SetPowerUsed(jumpCost);
        }
    }

    void CheckPower()
    {
        // With 30 power and a cost of 33, both shooting and rocket jumps are disabled.
        if (powerMeter < jumpCost)
        {
            canRocketJump = false;
            canShoot = false;
        }
        else
        {
            canRocketJump = true;
            canShoot = true;
        }
    }

    void ChangeFreqAmp()
    {
        // Q lowers and E raises the value. Pressing both in the same frame changes nothing.
        if (!Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Q) && !Input.GetKeyDown(KeyCode.E))
        {
            freq = freq - dfreq1;
            // Steps of 100 Hz are clamped to 20 to 20000, so 120 minus 100 gives 20, and 20 minus
            // 100 also gives 20.
            if(freq < freqMin)
            {
                freq = freqMin;
            }
        }
        else if(!Input.GetKey(KeyCode.LeftShift) && !Input.GetKeyDown(KeyCode.Q) && Input.GetKeyDown(KeyCode.E))
        {
            freq = freq + dfreq1;
            if(freq > freqMax)
            {
                freq = freqMax;
            }
        }

        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Q) && !Input.GetKeyDown(KeyCode.E))
        {
            amp = amp - damp1;
            if (amp < ampMin)
            {
                amp = ampMin;
            }
        }
        else if(Input.GetKey(KeyCode.LeftShift) && !Input.GetKeyDown(KeyCode.Q) && Input.GetKeyDown(KeyCode.E))
        {
            amp = amp + damp1;
            if(amp > ampMax)
            {
                amp = ampMax;
            }
        }

        waveInfoText.text = freq + "Hz -- " + amp + "dB";
    }

    void UpdateFreqAmp()
    {
        // At amp 5 of 10, the cost is 30 and the rocket force is 550. At amp 10 they are 50 and
        // 800.
        jumpCost = Mathf.Lerp(jumpCostMin, jumpCostMax, amp/ampMax);
        rocketJumpForce = Mathf.Lerp(rocketJumpForceMin, rocketJumpForceMax, amp/ampMax);
    }

    void PlayerWalkKeyboard()
    {
        float forceX = 0;
		float forceY = 0;

        float vel = Mathf.Abs(myBody.velocity.x);

        float h = Input.GetAxisRaw("Horizontal");

        //let the player move across the map
		if (h > 0)
		{
            // Walking force is only added below maxVelocity. Faster motion is not braked here.
            if (vel < maxVelocity)
			{
                isMovingPos = true;
                forceX = moveForce;
            }
            // The sign of x scale records facing, and GunScript and SoundScript read it.
            Vector3 screenScale = transform.localScale;
            screenScale.x = (1f * Mathf.Abs(screenScale.x));
            transform.localScale = screenScale;
            anim.SetBool("Walk", true);
        }
        else if (h < 0)
		{
            if (vel < maxVelocity)
			{
				forceX = -moveForce;
			}
            Vector3 screenScale = transform.localScale;
            screenScale.x = (-1f * Mathf.Abs(screenScale.x));
            transform.localScale = screenScale;
            anim.SetBool("Walk", true);
        }
        else if (h == 0)
		{
            forceX = 0;
            anim.SetBool("Walk", false);
        }

        //Logic for jumping and rocketjumping
        if(isJumping)
        {
            // A ground jump zeroes vertical speed first so every jump gets the same push. grounded
            // stays false until the next Ground collision.
            if(grounded)
            {
                forceY = jumpForce;
                grounded = false;
                myBody.velocity = new Vector2(myBody.velocity.x, 0f);
            }
            else if(canRocketJump)
            {
                // CheckPower, later in this same step, turns this back on if the meter still
                // covers jumpCost.
                canRocketJump = false;
                powerMeter = powerMeter - jumpCost;
                GameplayController.instance.SetPowerUsed(jumpCost);

                forceY = rocketJumpForce;
                myBody.velocity = new Vector2(myBody.velocity.x, 0f);
                animboost.SetBool("IsRocketJump", true);
                StartCoroutine(RocketJump());
            }
            
            // Cleared even if no jump happened, so a Space press in the air without power is
            // dropped.
            isJumping = false;
        }
        myBody.AddForce(new Vector2(forceX, forceY));        
    }

    void CheckIfJumped()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            isJumping = true;
        }
    }

    void InitiateVariables()
    {
        myBody = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
    }

    void OnCollisionEnter2D(Collision2D target)
    {
        if (target.gameObject.tag == "Ground")
        {
            relVel = target.relativeVelocity.magnitude;
            // A ground hit at 3.8 or more kills the player. 4.2 would be shown as 21 mph.
            if(relVel >= deadVelocity)
            {
                isDead = true;
            }
            grounded = true;
        }
    }

    /// <summary>
    /// Waits 1/rechargeRate real seconds (0.1 at 10), then adds 1, which gives 10 points per second
    /// up to powerMeterMax. Real time keeps it running when timeScale is 0, so isPaused, copied in
    /// Update, is checked instead. It then waits one frame and starts a fresh copy of itself.
    /// </summary>
    IEnumerator ChargePower()
    {
        if(!isPaused)
        {
            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < start + (1f / rechargeRate))
            {
                yield return null;
            }
            powerMeter++;
            if (powerMeter > powerMeterMax)
            {
                powerMeter = powerMeterMax;
            }
        }
        
        yield return null;
        StartCoroutine(ChargePower());
    }

    IEnumerator RocketJump()
    {       
        // Holds the boost animation for 0.3 real seconds.
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + (0.3f))
        {
            yield return null;
        }
        animboost.SetBool("IsRocketJump",false);
    }


}
