/*
 * Aims the gun at the mouse and fires sound bullets. Update stores each Fire1 click in the shot
 * flag, and FixedUpdate then rotates the gun and, if a shot is waiting, spawns a bullet when
 * PlayerScript says there is enough power. The didShoot flag passes between this script and
 * PlayerScript so that the player can charge the power for each shot.
 */
using UnityEngine;
using System.Collections;

public class GunScript : MonoBehaviour
{

    //private variables
    [SerializeField] Transform myTransParent;
    [SerializeField] Transform myTransChild;
    [SerializeField] GameObject bullet;
    [SerializeField] PlayerScript pscript;
    Animator anim;

    //public variables
    public float dist = 1.5f;
    public float gunAngle;
    public bool didShoot;
    public bool canShoot;
    public bool shot;

    void Awake()
    {
        InitiateVariables();
    }

    void Update()
	{
        
        // Clicks are ignored while the game is over, won or paused.
        bool isDead = GameplayController.instance.isDead;
        bool isPaused = GameplayController.instance.isPaused;
        if (!isDead && !isPaused)
        {
            if (Input.GetButtonDown("Fire1"))
            {
                // The click is held until the next physics step, so presses between FixedUpdate
                // calls are not lost.
                shot = true;
            }
        }
	}

	void FixedUpdate()
	{
		// The sign of the parent's x scale tells which way the player faces.
		Vector2 scale = myTransParent.localScale;
		RotateGun(scale.x);
        Shoot(scale.x);
	}

	void InitiateVariables()
    {
        anim = GetComponent<Animator>();
    }

    void RotateGun(float scale)
    {
        Vector2 dir = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position; //direction of the vector
        dir.Normalize();

        // Angle of the mouse direction in degrees, from -180 to 180.
        gunAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        // Right side orientation
        if (scale > 0)
        {
            transform.rotation = Quaternion.Euler(0f, 0f, gunAngle);
        }
        // Left side orientation
        else
        {
            // Under a mirrored parent, 180 minus the angle points the gun at the mouse. A mouse at
            // 135 degrees gives a local rotation of 45.
            transform.rotation = Quaternion.Euler(0f, 0f, 180 - gunAngle);
        }
        
    }

	void Shoot(float scale)
    {
        // Picks up PlayerScript's cleared copy, so didShoot stays true only until the player has
        // charged the power.
        didShoot = pscript.didShoot;
		if (shot)
		{
            canShoot = pscript.canShoot;
            if (canShoot)
            {
                if (scale > 0)
                {
                    Instantiate(bullet, myTransChild.position, myTransChild.rotation);
                    StartCoroutine(Fire());
                }
                else
                {
                    // The bullet is not under the mirrored parent, so it gets the unmirrored
                    // angle.
                    Quaternion newRotation = Quaternion.Euler(new Vector3(0f,0f,gunAngle));
                    Instantiate(bullet, myTransChild.position, newRotation);
                    StartCoroutine(Fire());
                }
                didShoot = true;
            }
            
            // Cleared even when power is too low, so that click is dropped.
            shot = false;

        }
	}

    IEnumerator Fire()
    {
        anim.SetBool("Fire",true);
        // WaitForSeconds uses scaled time, so the fire animation holds while the game is paused.
        yield return new WaitForSeconds(0.5f);
        anim.SetBool("Fire",false);
    }
}
