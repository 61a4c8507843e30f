/*
 * Moves this object in two independent ways. Update shifts the transform with SmoothDamp whenever
 * the followed Transform is 5 or more units away, and this runs whether or not moveCamera is set.
 * FixedUpdate steers this object's Rigidbody2D one axis at a time while moveCamera is true. Each
 * axis steers toward the mouse while Fire2 is held, and toward the followed Transform otherwise.
 * Velocity on an axis rises in fixed steps up to a cap, and drops to zero once the target is
 * inside that axis's dead zone.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{

    //private variables
    [SerializeField]
    Transform myTrans;
    Rigidbody2D myBody;
    /// <summary>
    /// Running velocity that SmoothDamp reads and updates across frames; it must persist between
    /// calls for the damping to be smooth.
    /// </summary>
    Vector3 velocity = Vector3.zero;

    //public variables
    public bool moveCamera;
    /// <summary>
    /// Horizontal dead zone: the body only gets x velocity while the target is more than this far
    /// away on x.
    /// </summary>
    public float distX = 2.0f;
    public float distYBot = 3.0f;
    /// <summary>
    /// Added to or taken from the body's velocity every physics step, so from rest it takes 10
    /// steps to reach 1 unit per second.
    /// </summary>
    public float cameraSpeedX = 0.1f;
    public float cameraSpeedY = 1f;
    public float cameraMaxSpeedX = 20.0f;
    public float cameraMaxSpeedY = 40.0f;
    public float dampTime = 0.15f;

    // Use this for initialization
    void Awake()
    {
        InitiateVariables();
    }

    // Update is called once per frame
    void Update()
    {
        // Offset in x and y from the followed transform to the camera. The camera only moves once
        // this is at least 5 units.
        Vector3 trans = new Vector3(myTrans.position.x - transform.position.x, myTrans.position.y - transform.position.y, 0);
        if(trans.magnitude >= 5)
        {
            // The viewport z is the target's depth in front of the main camera, and the next line
            // reuses it.
            Vector3 myPoint = Camera.main.WorldToViewportPoint(myTrans.position);
            // The world point at the screen centre, at the target's depth, is taken away from the
            // target's position, so delta is how far the target sits from the middle of the view.
            Vector3 delta = myTrans.position - Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, myPoint.z));                    
            Vector3 destination = transform.position + delta;
            // SmoothDamp covers the gap in about dampTime seconds rather than jumping there in one
            // frame.
            transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
        }
    }

    // Drives the camera body, as the player's body is driven, in the physics step.
    void FixedUpdate()
    {
        // Each axis method writes a whole new velocity vector. CameraMoveY runs second, so when it
        // accelerates or clamps it sets x to 0 for this step.
        CameraMoveX();
        CameraMoveY();
    }

    void CameraMoveX()
    {
        if (moveCamera)
        {
            // While Fire2 is held, the steering target is the mouse's world position instead of
            // the followed Transform.
            if (Input.GetButton("Fire2"))
            {
                //get the mouse position
                Vector2 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                //logic for movement in one direction
                if (Mathf.Abs(transform.position.x - mouse.x) > distX)
                {
                    // A positive difference means the body is to the right of the target, so x
                    // velocity is lowered to move it left.
                    if (transform.position.x - mouse.x > 0)
                    {
                        // Speed is only stepped while it is at or under the cap. Above the cap,
                        // this mouse branch leaves the velocity as it is.
                        if (Mathf.Abs(myBody.velocity.x) <= cameraMaxSpeedX)
                        {
                            if (!Input.GetButtonUp("Fire2"))
                            {
                                myBody.velocity = new Vector2(myBody.velocity.x - cameraSpeedX, 0);
                            }
                            else
                            {
                                myBody.velocity = new Vector2(-cameraMaxSpeedX, 0);
                            }
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(myBody.velocity.x) <= cameraMaxSpeedX)
                        {
                            if (!Input.GetButtonUp("Fire2"))
                            {
                                myBody.velocity = new Vector2(myBody.velocity.x + cameraSpeedX, 0);
                            }
                            else
                            {
                                myBody.velocity = new Vector2(cameraMaxSpeedX, 0);
                            }
                        }
                    }
                }
                else
                {
                    // Inside the dead zone x stops at once, and the current y velocity is kept.
                    myBody.velocity = new Vector2(0, myBody.velocity.y);
                }
                
            }
            else //move the camera with a certain distance from the player
            {
                // Same steering as above, with the followed Transform as the target.
                if (Mathf.Abs(transform.position.x - myTrans.position.x) > distX)
                {
                    if (transform.position.x - myTrans.position.x > 0)
                    {
                        // Stepping can overshoot the cap by one step. For example, 19.95 becomes
                        // 20.05, and the next step's else branch sets it back to exactly 20.
                        if (Mathf.Abs(myBody.velocity.x) <= cameraMaxSpeedX)
                        {
                            myBody.velocity = new Vector2(myBody.velocity.x - cameraSpeedX, 0);
                        }
                        else
                        {
                            myBody.velocity = new Vector2(-cameraMaxSpeedX, 0);
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(myBody.velocity.x) <= cameraMaxSpeedX)
                        {
                            myBody.velocity = new Vector2(myBody.velocity.x + cameraSpeedX, 0);
                        }
                        else
                        {
                            myBody.velocity = new Vector2(cameraMaxSpeedX, 0);
                        }
                    }
                }
                else
                {
                    myBody.velocity = new Vector2(0, myBody.velocity.y);
                }
            }
        }
        else
        {
            // With moveCamera off, x velocity is held at zero every physics step.
            myBody.velocity = new Vector2(0, myBody.velocity.y);
        }
    }

    /// <summary>
    /// Vertical counterpart of CameraMoveX. It uses distYBot as the dead zone, cameraSpeedY as the
    /// step and cameraMaxSpeedY as the cap, and it sets x to 0 wherever it accelerates or clamps.
    /// </summary>
    void CameraMoveY()
    {
        if (moveCamera)
        {
            if (Input.GetButton("Fire2"))
            {
                //get the mouse position
                Vector2 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                //logic for movement in one direction
                if (Mathf.Abs(transform.position.y - mouse.y) > distYBot)
                {
                    // A positive difference means the body is above the target, so y velocity is
                    // lowered.
                    if (transform.position.y - mouse.y > 0)
                    {
                        if (Mathf.Abs(myBody.velocity.y) <= cameraMaxSpeedY)
                        {
                            if (!Input.GetButtonUp("Fire2"))
                            {
                                myBody.velocity = new Vector2(0,myBody.velocity.y - cameraSpeedY);
                            }
                            else
                            {
                                myBody.velocity = new Vector2(0, -cameraMaxSpeedY);
                            }
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(myBody.velocity.y) <= cameraMaxSpeedY)
                        {
                            if (!Input.GetButtonUp("Fire2"))
                            {
                                myBody.velocity = new Vector2(0, myBody.velocity.y + cameraSpeedY);
                            }
                            else
                            {
                                myBody.velocity = new Vector2(0, cameraMaxSpeedY);
                            }
                        }
                    }
                }
                else
                {
                    myBody.velocity = new Vector2(myBody.velocity.x, 0);
                }

            }
            else //move the camera with a certain distance from the player
            {
                // Follows the followed Transform vertically once it is more than distYBot away.
                if (Mathf.Abs(transform.position.y - myTrans.position.y) > distYBot)
                {
                    if (transform.position.y - myTrans.position.y > 0)
                    {
                        if (Mathf.Abs(myBody.velocity.y) <= cameraMaxSpeedY)
                        {
                            myBody.velocity = new Vector2(0, myBody.velocity.y - cameraSpeedY);
                        }
                        else
                        {
                            myBody.velocity = new Vector2(0, -cameraMaxSpeedY);
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(myBody.velocity.y) <= cameraMaxSpeedY)
                        {
                            myBody.velocity = new Vector2(0,myBody.velocity.y + cameraSpeedY);
                        }
                        else
                        {
                            myBody.velocity = new Vector2(0, cameraMaxSpeedY);
                        }
                    }
                }
                else
                {
                    myBody.velocity = new Vector2(myBody.velocity.x, 0);
                }
            }
        }
        else
        {
            // With moveCamera off, y velocity is held at zero.
            myBody.velocity = new Vector2(myBody.velocity.x, 0);
        }
    }

    void InitiateVariables()
    {
        myBody = GetComponent<Rigidbody2D>();
    }

}
