using UnityEngine;

[System.Serializable]
public class PlayerController : MonoBehaviour
{
    public bool controlling = true;

    //Speed at which the player moves
    public float runspeed = 2.5f;
    public float walkspeed = 1.0f;
    private float speedmultiplier = 1.0f;

    //How fast the screen fades to white/black
    public float fadeSpeed = 0.1f;

    //Screen Fader
    public float fadeRed;
    public float fadeGreen;
    public float fadeBlue;
    public float fadeAlpha;
    //Variables the screen fades to
    public float fadeTargetRed;
    public float fadeTargetGreen;
    public float fadeTargetBlue;
    public float fadeTargetAlpha;

    //How sensitive the mouse is to player input
    public float sensitivityX = 10.0f;
    public float sensitivityY = 10.0f;

    private bool WAScontrolling = true;

    public float crouchspeed = 0.5f;

    //GameObject to attach camera to
    public GameObject cameraObject;

    //Contraints to Camera rotation
    public float minimumY = -90.0f;
    public float maximumY = 90.0f;

    //Used to store current positional data about the Camera
    float rotationX = 0.0f;
    float rotationY = 0.0f;

    CapsuleCollider coll;

    public GameObject crouchcam;

    private bool crouching = false; //is the player crouching?
    private float crouchH = 1.75f; //target height du player
    private float crouchY = 0.0f; //target height position of camera
    private bool falling = false; //is the player falling?
    private float fallingtime = 0.0f; //how long the player has been falling
    private RaycastHit hit; //to check if player can stand again

    public GameObject movedir;

    public GameObject Groundchecker;

    public GameObject armcollision;

    public GameObject fader;

    private bool touchworld = true;

    public bool devtestFallonMouse_2 = false;

    void Start()
    {
        coll = GetComponent(typeof(CapsuleCollider)) as CapsuleCollider;

    }

    /// <summary>
    /// Trigger volumes are ignored so only solid contact counts as touching the world for the
    /// tumbling fall logic.
    /// </summary>
    void OnCollisionStay(Collision c)
    {
        if (c.collider.isTrigger == false)
        {
            touchworld = true;
        }
    }

    //Called by Unity every frame to poll for non-Physics gameplay
    void Update()
    {
        if (controlling == true)
        {
            //Calculates Camera rotation changes  (x) being Left and Right and (y) being Up and Down 
            rotationX += Input.GetAxis("Mouse X") * sensitivityX;
            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
        }
        else
        {
            //Calculates Camera rotation changes  (x) being Left and Right and (y) being Up and Down 
            rotationX += Input.GetAxis("Mouse X") * sensitivityX * 0.25f;
            rotationY += Input.GetAxis("Mouse Y") * sensitivityY * 0.25f;
        }

        //Limits camera rotation
        rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

        //Stores updated rotation info in variables
        cameraObject.transform.localEulerAngles = new Vector3(rotationY * -1, 0, 0);
        cameraObject.transform.localEulerAngles = new Vector3(cameraObject.transform.localEulerAngles.x, rotationX, cameraObject.transform.localEulerAngles.z);

        //Sets the x and Z values of the Player Controller to 0 to avoid conflict with Camera updates
        movedir.transform.localEulerAngles = new Vector3(rotationY * -1, 0, 0);
        movedir.transform.localEulerAngles = new Vector3(movedir.transform.localEulerAngles.x, rotationX, movedir.transform.localEulerAngles.z);
        // The movement direction keeps only yaw, so forward and right forces stay horizontal when
        // looking up or down.
        movedir.transform.localEulerAngles = new Vector3(0, movedir.transform.localEulerAngles.y, 0);

        if (devtestFallonMouse_2 == true)
        {
            // Right mouse button toggles between controlled and tumbling states, only when the dev
            // test flag is set.
            if (Input.GetMouseButtonDown(1))
            {
                if (controlling == true)
                {
                    controlling = false;
                }
                else
                {
                    controlling = true;
                }
            }
        }


    }



    //Called by Unity every 0.02 seconds to poll for Physics gameplay
    void FixedUpdate()
    {
        // Each fixed step moves a channel fadeSpeed of its remaining gap, so the fade eases out;
        // with fadeSpeed 0.1, red at 0 toward 1 goes 0.1, 0.19, 0.271 and only approaches the
        // target without reaching it exactly.
        float deltaRed = fadeTargetRed - fadeRed; //The difference between red and its target
        float deltaGreen = fadeTargetGreen - fadeGreen; //The difference between green and its target
        float deltaBlue = fadeTargetBlue - fadeBlue; //The difference between blue and its target
        float deltaAlpha = fadeTargetAlpha - fadeAlpha; //The difference between alpha and its target

        //Move each value towards its target
        if (fadeRed < fadeTargetRed)
        {
            fadeRed += fadeSpeed * deltaRed;
        }
        else if (fadeRed > fadeTargetRed)
        {
            // Subtracting fadeSpeed times the negated gap is the same as adding fadeSpeed times
            // deltaRed, so both branches step toward the target by the same fraction.
            fadeRed -= fadeSpeed * -deltaRed;
        }

        //Clamp red between 0 and 1
        if (fadeRed < 0)
        {
            fadeRed = 0;
        }
        else if (fadeRed > 1)
        {
            fadeRed = 1;
        }

        if (fadeGreen < fadeTargetGreen)
        {
            fadeGreen += fadeSpeed * deltaGreen;
        }
        else if (fadeGreen > fadeTargetGreen)
        {
            fadeGreen -= fadeSpeed * -deltaGreen;
        }

        if (fadeGreen < 0)
        {
            fadeGreen = 0;
        }
        else if (fadeGreen > 1)
        {
            fadeGreen = 1;
        }

        if (fadeBlue < fadeTargetBlue)
        {
            fadeBlue += fadeSpeed * deltaBlue;
        }
        else if (fadeBlue > fadeTargetBlue)
        {
            fadeBlue -= fadeSpeed * -deltaBlue;
        }

        if (fadeBlue < 0)
        {
            fadeBlue = 0;
        }
        else if (fadeBlue > 1)
        {
            fadeBlue = 1;
        }

        if (fadeAlpha < fadeTargetAlpha)
        {
            fadeAlpha += fadeSpeed * deltaAlpha;
        }
        else if (fadeAlpha > fadeTargetAlpha)
        {
            fadeAlpha -= fadeSpeed * -deltaAlpha;
        }

        if (fadeAlpha < 0)
        {
            fadeAlpha = 0;
        }
        else if (fadeAlpha > 1)
        {
            fadeAlpha = 1;
        }


        fader.GetComponent<Renderer>().material.color = new Color(fadeRed, fadeGreen, fadeBlue, fadeAlpha);

        if (controlling == true)
        {
            // Runs once on regaining control: zeroing x, y and z of the quaternion one field at a
            // time leaves only w, so the body is snapped upright with no yaw before rotation is
            // frozen again.
            if (WAScontrolling == false)
            {
                transform.rotation = new Quaternion(0, transform.rotation.y, transform.rotation.z, transform.rotation.w);
                transform.rotation = new Quaternion(transform.rotation.x, 0, transform.rotation.z, transform.rotation.w);
                transform.rotation = new Quaternion(transform.rotation.x, transform.rotation.y, 0, transform.rotation.w);
                WAScontrolling = true;
            }


            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;

            //freefall
            if (Physics.CheckSphere(Groundchecker.transform.position, 0.2F))
            {
                falling = false;
                fallingtime = 0;
                // Gravity is off while the sphere finds ground, so the body stays put on slopes
                // under high drag.
                GetComponent<Rigidbody>().useGravity = false;
            }
            else
            {
                falling = true;
                // Fall force grows with time in the air: after 0.5 s fallingtime is 1.0 and the
                // extra downward force is 50 on top of gravity.
                fallingtime += 2 * Time.deltaTime;
                GetComponent<Rigidbody>().AddForce(0, -50 * fallingtime, 0);
                GetComponent<Rigidbody>().useGravity = true;
            }

            //walk
            if (Input.GetKey("left shift") && crouching == false) { speedmultiplier = runspeed;}
            else if (crouching == false) { speedmultiplier = walkspeed; }
            else { speedmultiplier = crouchspeed; }


            if (Input.GetKey("w")) //forwards
            {
                // Diagonal forward input uses 30 instead of 50 so that forward plus a sideways 50
                // does not give a much faster diagonal.
                if (!Input.GetKey("a") && !Input.GetKey("d")) { GetComponent<Rigidbody>().AddForce((movedir.transform.forward) * 50 * speedmultiplier); }
                else { GetComponent<Rigidbody>().AddForce((movedir.transform.forward) * 30 * speedmultiplier); }

            }
            if (Input.GetKey("s")) //backwards
            {
                GetComponent<Rigidbody>().AddForce((movedir.transform.forward) * -50 * speedmultiplier);
            }
            if (Input.GetKey("a")) //left
            {
                GetComponent<Rigidbody>().AddForce((movedir.transform.right) * -50 * speedmultiplier);
            }
            if (Input.GetKey("d")) //right
            {
                GetComponent<Rigidbody>().AddForce((movedir.transform.right) * 50 * speedmultiplier);
            }

            //crouch
            if (Input.GetKey("left ctrl")) //if left crouch
            {
                // Height and camera offset shrink by 4 per second until past 0.8 and -0.5; the
                // check is made before the step, so each can overshoot by one step.
                if (coll.height > 0.8f) { crouchH -= 4 * Time.deltaTime; } //crouch
                if (crouchcam.transform.localPosition.y > -0.5f) { crouchY -= 4 * Time.deltaTime; }
                crouching = true;
            }
            else
            {
                crouching = false;
                // Standing back up is only allowed when nothing is within 1 unit above the player;
                // otherwise the body is pushed down so it stays under the obstacle.
                if (!Physics.Raycast(transform.position, Vector3.up, out hit, 1))
                {
                    if (coll.height < 1.75f) { crouchH += 4 * Time.deltaTime; }
                    if (crouchcam.transform.localPosition.y < 0) { crouchY += 4 * Time.deltaTime; }
                }
                else
                {
                    GetComponent<Rigidbody>().AddForce(0, -50 * speedmultiplier, 0);
                }
            }

            GetComponent<Rigidbody>().angularDrag = 10.0F;
            GetComponent<Rigidbody>().drag = 10.0F;

            armcollision.transform.localScale = new Vector3(0.2f, armcollision.transform.localScale.y, armcollision.transform.localScale.z);
        }
        else
        {
            // On the first tumbling step the arm collider takes the current look yaw with pitch
            // and roll zeroed.
            if (WAScontrolling == true)
            {
                armcollision.transform.localEulerAngles = new Vector3(rotationY * -1, 0, 0);
                armcollision.transform.localEulerAngles = new Vector3(armcollision.transform.localEulerAngles.x, rotationX, armcollision.transform.localEulerAngles.z);
                armcollision.transform.localEulerAngles = new Vector3(0, armcollision.transform.localEulerAngles.y, armcollision.transform.localEulerAngles.z);
                armcollision.transform.localEulerAngles = new Vector3(armcollision.transform.localEulerAngles.x, armcollision.transform.localEulerAngles.y, 0);
            }
            GetComponent<Rigidbody>().useGravity = true;
            WAScontrolling = false;

            // Tumbling widens the arm collider and drops drag and constraints so the body rolls
            // freely; controlled mode restores 0.2 width and drag 10.
            armcollision.transform.localScale = new Vector3(1.2f, armcollision.transform.localScale.y, armcollision.transform.localScale.z);
            GetComponent<Rigidbody>().angularDrag = 0;
            GetComponent<Rigidbody>().drag = 0.2F;
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

            // fallingtime is zeroed first, so this downward force is always zero.
            if (touchworld == true) { falling = false; fallingtime = 0; GetComponent<Rigidbody>().AddForce(0, -5 * fallingtime, 0); }
            else
            {
                falling = true;
                fallingtime += 2 * Time.deltaTime;
                GetComponent<Rigidbody>().AddForce(0, -10 * fallingtime, 0);
            }
        }


        // Crouch targets are applied every step, including while tumbling, so the collider and
        // camera keep their last values then.
        crouchcam.transform.localPosition = new Vector3(crouchcam.transform.localPosition.x, crouchY, crouchcam.transform.localPosition.z);
        coll.height = crouchH;

        // Cleared after every physics step and set again by OnCollisionStay, so it is true only
        // while a non-trigger collider was touched since the last step.
        touchworld = false;
    }







}
