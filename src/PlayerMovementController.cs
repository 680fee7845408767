/*
 * Drives a 2D platformer character from the input system, with force-based running, a buffered
 * coyote-time jump, variable jump height and heavier gravity while falling. Update reads input,
 * checks ground with an overlap box, runs the jump timers, adjusts gravity, updates animator flags
 * and parents the player to moving platforms, while FixedUpdate applies horizontal forces. Jump
 * input arrives through callbacks that only set timers or cut the jump, and Update performs the
 * actual jump. The invert flag swaps which vertical direction counts as rising and falling.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerMovementController : MonoBehaviour
{
    [Header("Suscripciones")]
    public bool dontSuscribeUI;

    [Header("Movimiento")]
    public bool invert;
    public float moveSpeed;
    public float acceleration;
    public float decceleration;
    public float velPower;
    public float frictionAmount;

    [Header("Salto")]
    public float jumpForce;
    public float jumpCutMultiplier;
    public float jumpCoyoteTime;
    public float jumpBufferTime;
    /// <summary>
    /// Baseline gravity scale read from the Rigidbody in Start and restored whenever the extra
    /// falling gravity is not applied.
    /// </summary>
    private float gravity;
    public float gravityMultiplier;

    [Space]

    [Header("Setup & Debug")]
    public Transform overlapCenter;
    public Vector2 overlapSize;

    public LayerMask groundLayer;

    public Transform rHandPos;
    public Transform lHandPos;

    public Vector2 handOverlapSize;

    public AudioClip leftStep;
    public AudioClip rightStep;
    public AudioClip jump;
    public AudioClip fall;
    public AudioClip push;

    public bool isPushing;

    public bool isJumping;

    /// <summary>
    /// Both are countdown timers: positive means the player was grounded, or pressed jump, recently
    /// enough to still count.
    /// </summary>
    private float lastGroundedTime;
    private float lastJumpTime;

    public bool isGrounded;

    Rigidbody2D rB;
    Animator anim;
    SpriteRenderer sR;

    Controls controls;

    public float xMovement;

    private void Awake()
    {
        // Created in Awake because OnEnable, which runs before Start, calls controls.Enable.
        controls = new Controls();
        rB = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        sR = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        gravity = rB.gravityScale;

        // A press only arms the jump buffer, and releasing the button cuts the jump short.
        controls.IngamePlayer.OnJumpPressed.performed += x => OnJump();
        controls.IngamePlayer.OnJumpPressed.canceled += x => OnJumpUp();

        // With dontSuscribeUI set, this instance binds no pause or back actions.
        if (!dontSuscribeUI)
        {
            controls.IngamePlayer.TogglePauseGame.performed += x =>
            {
                if (!LevelController.instance.isMainMenu)
                {
                    LevelController.instance.TogglePauseGame();
                }
            };

            controls.IngamePlayer.GoBack.performed += x =>
            {
                LevelController.instance.GoBack();
            };

            controls.IngamePlayer.GoBackOrTogglePauseKeyboard.performed += x =>
            {
                LevelController.instance.GoBackOrTogglePause();
            };
        }
    }

    private void Update()
    {
        xMovement = controls.IngamePlayer.Movement.ReadValue<float>();

        // Ground is true when any groundLayer collider overlaps the box at overlapCenter.
        isGrounded = Physics2D.OverlapBox(overlapCenter.position, overlapSize, 0, groundLayer);

        lastJumpTime -= Time.deltaTime;
        lastGroundedTime -= Time.deltaTime;

        if (isGrounded)
        {
            // Refreshed every grounded frame, so after leaving a ledge the player may still jump
            // for jumpCoyoteTime seconds.
            lastGroundedTime = jumpCoyoteTime;
        }

        // Example with coyote 0.1 and buffer 0.15: pressing jump 0.1s before landing leaves 0.05
        // on the buffer at touchdown, so the jump fires then.
        if (lastGroundedTime > 0 && lastJumpTime > 0 && !isJumping)
        {
            Jump();
        }

        if (invert)
        {
            if (rB.velocity.y > 0)
            {
                rB.gravityScale = gravity * gravityMultiplier;
            }
            else
            {
                rB.gravityScale = gravity;
            }
        }
        else
        {
            // Falling, which is downward unless inverted, uses the multiplied gravity so descents
            // are quicker than rises.
            if (rB.velocity.y < 0)
            {
                rB.gravityScale = gravity * gravityMultiplier;
            }
            else
            {
                rB.gravityScale = gravity;
            }
        }

        if (invert)
        {
            if (isJumping && rB.velocity.y > 0)
            {
                isJumping = false;
            }
        }
        else
        {
            // Once vertical velocity reverses, the jump counts as over, which stops jump cuts and
            // allows a new jump.
            if (isJumping && rB.velocity.y < 0)
            {
                isJumping = false;
            }
        }

        PlayerStates();

        CheckMobilePlatform();
    }

    private void FixedUpdate()
    {
        Movement();
    }

    private void Movement()
    {
        // Example: moveSpeed 5, input 1, current x velocity 2, acceleration 10, velPower 0.9 gives
        // speedDif 3 and force about 21.4 toward the target speed.
        float targetSpeed = xMovement * moveSpeed;
        float speedDif = targetSpeed - rB.velocity.x;
        // Deceleration applies whenever there is no target speed, so stopping can be tuned
        // separately from starting.
        float accelRate = (Mathf.Abs(targetSpeed) > 0.01f) ? acceleration : decceleration;
        float movement = Mathf.Pow(Mathf.Abs(speedDif) * accelRate, velPower) * Mathf.Sign(speedDif);

        rB.AddForce(movement * transform.right);

        if (isGrounded && Mathf.Abs(xMovement) < 0.01f)
        {
            // With no input on the ground, an impulse opposes the motion, at most frictionAmount
            // and no larger than the current horizontal speed.
            float amount = Mathf.Min(Mathf.Abs(rB.velocity.x), Mathf.Abs(frictionAmount));
            amount *= Mathf.Sign(rB.velocity.x);
            rB.AddForce(transform.right * -amount, ForceMode2D.Impulse);
        }
    }

    private void Jump()
    {
        // The impulse is always Vector2.up, so an inverted player needs a negative jumpForce.
        rB.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
        // Zeroing both timers consumes the press and the ground contact, so one press yields one
        // jump.
        lastGroundedTime = 0;
        lastJumpTime = 0;
        isJumping = true;
    }

    private void OnJump()
    {
        lastJumpTime = jumpBufferTime;
    }

    private void OnJumpUp()
    {
        if (invert)
        {
            // For an inverted player, releasing while still moving away from the ground adds an
            // impulse that removes (1 - jumpCutMultiplier) of that speed for a unit mass.
            if (rB.velocity.y < 0 && isJumping)
            {
                rB.AddForce(Vector2.up * Mathf.Abs(rB.velocity.y) * (1 - jumpCutMultiplier), ForceMode2D.Impulse);
            }
        }
        else
        {
            if (rB.velocity.y > 0 && isJumping)
            {
                // Example with jumpCutMultiplier 0.4: rising at 10 gives a downward impulse of 6,
                // leaving about 4 for a unit mass.
                rB.AddForce(Vector2.down * rB.velocity.y * (1 - jumpCutMultiplier), ForceMode2D.Impulse);
            }
        }

        // Clearing the buffer on release keeps an old press from firing a jump later.
        isJumping = false;
        lastJumpTime = 0;
    }

    private void CheckMobilePlatform()
    {
        Collider2D[] groundHitChecker = Physics2D.OverlapBoxAll(overlapCenter.position, overlapSize, 0, groundLayer);

        if (Physics2D.OverlapBox(overlapCenter.position, overlapSize, 0, groundLayer))
        {
            // Unparented first, so a platform that no longer overlaps is dropped, and with several
            // platforms the last one found becomes the parent.
            transform.SetParent(null);
            foreach (Collider2D item in groundHitChecker)
            {
                if (item.transform.CompareTag("MobilePlatform"))
                {
                    // Parenting to a moving platform makes the player ride along with it; leaving
                    // it unparents.
                    transform.SetParent(item.transform);
                }
            }
        }
        else
        {
            transform.SetParent(null);
        }
    }

    /// <summary>
    /// Reports whether a Box-tagged collider on groundLayer overlaps the hand boxes and stores the
    /// result in isPushing. When the right hand overlaps anything, hits from both hands are
    /// scanned; otherwise only the left hand's hits are.
    /// </summary>
    private bool CheckForBox()
    {
        Collider2D[] rHandHitChecker = Physics2D.OverlapBoxAll(rHandPos.position, handOverlapSize, 0, groundLayer);
        Collider2D[] lHandHitChecker = Physics2D.OverlapBoxAll(lHandPos.position, handOverlapSize, 0, groundLayer);
        isPushing = false;

        if (Physics2D.OverlapBox(rHandPos.position, handOverlapSize, 0, groundLayer))
        {
            foreach (Collider2D item in rHandHitChecker.Concat(lHandHitChecker))
            {
                isPushing |= item.transform.CompareTag("Box");
            }
        }
        else if (Physics2D.OverlapBox(lHandPos.position, handOverlapSize, 0, groundLayer))
        {
            foreach (Collider2D item in lHandHitChecker)
            {
                isPushing |= item.transform.CompareTag("Box");
            }
        }
        else
        {
            isPushing = false;
        }

        return isPushing;
    }

    private void PlayerStates()
    {
        // The walk animation is suppressed in the air or mid-jump, whatever the horizontal speed.
        if (isJumping || !isGrounded)
        {
            anim.SetBool("moving", false);
        }
        else
        {
            anim.SetBool("moving", Mathf.Abs(rB.velocity.x) > 0.01f);
        }

        anim.SetBool("jumping", isJumping);
        anim.SetBool("grounded", isGrounded);
        // CheckForBox runs here every frame, so isPushing also stays current.
        anim.SetBool("pushing", CheckForBox());

        //Flip
        if (rB.velocity.x < -0.05f)
        {
            sR.flipX = true;
        }
        else if (rB.velocity.x > 0.05f)
        {
            sR.flipX = false;
        }
    }

    /// <summary>
    /// These take no arguments and are called as animation events.
    /// </summary>
    private void LeftSound()
    {
        AudioController.instance.PlaySFX(leftStep);
    }
    private void RightSound()
    {
        AudioController.instance.PlaySFX(rightStep);
    }
    private void JumpSound()
    {
        AudioController.instance.PlaySFX(jump);
    }
    private void FallSound()
    {
        AudioController.instance.PlaySFX(fall);
    }
    private void PushSound()
    {
        AudioController.instance.PlaySFX(push);
    }

    /// <summary>
    /// Draws the ground box and both hand boxes in red so their sizes can be tuned in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(overlapCenter.position, overlapSize);

        Gizmos.DrawWireCube(rHandPos.position, handOverlapSize);
        Gizmos.DrawWireCube(lHandPos.position, handOverlapSize);
    }

    private void OnEnable()
    {
        // Input follows the component's enabled state, so a disabled player reads no actions.
        controls.Enable();
    }
    private void OnDisable()
    {
        controls.Disable();
    }
}
