/*
 * Networked player. The owning client reads input, scales its health and oxygen bars, and forwards
 * item use, pickup, drop and cycling to PlayerInventory. Each physics step it sets velocity and
 * turns toward the movement or aim direction. Melee hits reach a target through a ServerRpc, which
 * relays a ClientRpc that every client applies to its copy of that player's health.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : NetworkBehaviour
{
    private Rigidbody2D rb;
    /// <summary>
    /// Degrees between the movement direction and the facing after the last turn step. Movement
    /// speed is divided by (1 + this / 90), so at 90 degrees the speed of 6 drops to 3.
    /// </summary>
    private float rotProximitytoVelocity;

    public float movSpeed = 6;
    public float rotSpeed = 720;
    private float speedX, speedY;
    public float attackRadius = 1;
    public float attackDistance = 1;

    public float pickupRadius;
    public float pickupDistance;

    public float totalHealth = 100;
    public float totalOxygen = 100;
    private float healthVal;
    private float oxygenVal;

    private InputAction interactAction;
    private InputAction pickupAction;
    private InputAction dropAction;
    private InputAction cycleInventory;

    [SerializeField] private Camera playerCam;
    [SerializeField] private GameObject canvas;
    [SerializeField] private GameObject healthBar;
    [SerializeField] private GameObject oxygenBar;

    /// <summary>
    /// Camera and canvas are enabled on every spawned copy; Update turns them off again for
    /// non-owners.
    /// </summary>
    public override void OnNetworkSpawn()
    {
        // Get components
        rb = transform.GetComponent<Rigidbody2D>();

        // Set camera and canvas active
        playerCam.gameObject.SetActive(true);
        canvas.SetActive(true);

        rotProximitytoVelocity = 0;

        healthVal = totalHealth;
        oxygenVal = totalOxygen;
    }

    // Update is called once per frame
    private void Update()
    {
        // Check if is owner
        if (!IsOwner)
        {
            // If no, disable camera and UI
            playerCam.gameObject.SetActive(false);
            canvas.SetActive(false);
            // Non-owners skip all input, bar and oxygen handling below.
            return;
        }

        // Make camera look in +Z direction
        playerCam.transform.rotation = Quaternion.identity;
        
        // Print Health status
        healthBar.transform.localScale = new Vector3(healthVal / totalHealth, 1, 1);
        // Clamping runs after the bar is scaled, so the clamped value shows on the next frame.
        if (healthVal <= 0)
        {
            healthVal = 0;
        }

        if (healthVal > totalHealth)
        {
            healthVal = totalHealth;
        }
        
        // Print Oxygen status
        oxygenVal -= Time.deltaTime;
        oxygenBar.transform.localScale = new Vector3(oxygenVal / totalOxygen, 1, 1);
        if (oxygenVal <= 0)
        {
            oxygenVal = 0;
        }
        if (oxygenVal > totalOxygen)
        {
            oxygenVal = totalOxygen;
        }

        // Check what inventory item to use and if melee attack
        if (Mouse.current.leftButton.wasPressedThisFrame
            && Mouse.current.rightButton.isPressed)
        {
            // Left click while right is held is a melee attack; left click alone uses the selected
            // item.
            MeleeAttack();
            Debug.Log("Melee Attack");
        }
        else if (Mouse.current.leftButton.wasPressedThisFrame)
        {
            rb.transform.GetComponent<PlayerInventory>().UseInventoryItem();
        }
        
        // Check for item interactions
        interactAction = InputSystem.actions.FindAction("Interact");
        // Actions are looked up by name from the project-wide action set every frame.
        if (interactAction.WasPressedThisFrame())
        {
            rb.transform.GetComponent<PlayerInventory>()
                .InventoryPickup(pickupDistance, pickupRadius);
        }
        
        // Check for item drop
        dropAction = InputSystem.actions.FindAction("Drop");
        if (dropAction.WasPressedThisFrame())
        {
            rb.transform.GetComponent<PlayerInventory>().InventoryDrop();
        }

        // Check for inventory toggle
        cycleInventory = InputSystem.actions.FindAction("InvCycle");
        if (cycleInventory.WasPerformedThisFrame())
        {
            // The cast to int truncates toward zero, so only values of magnitude 1 or more move
            // the index.
            var cycleDirection = cycleInventory.ReadValue<float>();
            rb.transform.GetComponent<PlayerInventory>()
                .CycleInventoryIndex((int)cycleDirection);
        }
    }

    void FixedUpdate()
    {
        if (!IsOwner)
        {
            return;
        }

        // Calculate new velocity based on inputs
        speedX = Input.GetAxisRaw("Horizontal") * movSpeed / (1 + rotProximitytoVelocity / 90);
        speedY = Input.GetAxisRaw("Vertical") * movSpeed / (1 + rotProximitytoVelocity / 90);

        // Apply velocity to rigidbody
        rb.linearVelocity = new Vector2(speedX, speedY);

        // Calculate where mouse is in world space
        var mouseVec3 = playerCam.ScreenToWorldPoint(new Vector3(Mouse.current.position.ReadValue().x,
            Mouse.current.position.ReadValue().y, 10));

        // Calculate the requested rotation to face the velocity
        var moveRot = Quaternion.LookRotation(rb.transform.forward, rb.linearVelocity);
        // Rotations are built so that transform.up is the player's facing.
        Debug.DrawRay(rb.transform.forward, rb.linearVelocity, Color.blue);

        Quaternion mouseRot;

        // Check if right mouse is pressed (aiming)
        if (Mouse.current.rightButton.isPressed)
        {
            // Calculate request rotation to face mouse
            var mouseOffsetX = mouseVec3.x - rb.position.x;
            // Atan2 measures from +X. Subtracting 90 aligns it with up: a cursor directly above
            // gives 90 - 90 = 0.
            var rotZ = Mathf.Atan2(mouseVec3.y - rb.position.y, mouseOffsetX) * Mathf.Rad2Deg;
            mouseRot = Quaternion.Euler(0, 0, rotZ - 90);
        }
        else
        {
            // Without aiming, the player turns toward its velocity.
            mouseRot = moveRot;
        }

        // Request rotation for rigidbody to move towards
        if (rb.linearVelocity != Vector2.zero || Mouse.current.rightButton.isPressed)
        {
            // Each step turns at most rotSpeed times the step time, e.g. 720 × 0.02 = 14.4
            // degrees. When the player is idle and not aiming, the turn lag keeps its last value.
            var newRot = Quaternion.RotateTowards(rb.transform.rotation, mouseRot, rotSpeed * Time.deltaTime);
            rb.MoveRotation(newRot);
            rotProximitytoVelocity = Quaternion.Angle(moveRot, newRot);
        }
    }

    public void MeleeAttack()
    {
        // Cast radius around player possible hits
        var hits = Physics2D.CircleCastAll(rb.position, attackRadius, rb.transform.up, attackDistance);
        // The cast sweeps from the player along its facing (transform.up) for attackDistance.
        Debug.DrawRay(rb.position, rb.transform.up, Color.red);

        foreach (var singleHit in hits)
        {
            // Check if player and not self
            if (singleHit.transform.CompareTag("Player")
                && singleHit.transform != transform)
            {
                // Apply damage
                RequestChangeHealthServerRpc(-5, singleHit.transform.gameObject);
            }
            else if (!singleHit.transform.CompareTag("Player")
                && singleHit.transform.GetComponent<PlayerController>() != null)
            {
                // Hits carrying a PlayerController but not the Player tag get +5 health instead of
                // -5.
                RequestChangeHealthServerRpc(5, singleHit.transform.gameObject);
            }
        }
    }

    /// <summary>
    /// Values above totalOxygen are clamped on the owner's next Update.
    /// </summary>
    public void SetOxygenLevel(float desiredLevel)
    {
        oxygenVal = desiredLevel;
    }

    [ClientRpc]
    public void ChangeHealthClientRpc(float amountChanged)
    {
        // The RPC bodies do nothing when the network is not running.
        if (NetworkManager == null || !NetworkManager.IsListening)
        {
            return;
        }
        // Every client's copy of the target changes; the bounds are enforced only in the owner's
        // Update.
        healthVal += amountChanged;
    }

    /// <summary>
    /// With the default ownership rule, only the owning client can call this. The GameObject passed
    /// in must carry a NetworkObject for the reference conversion.
    /// </summary>
    [ServerRpc]
    public void RequestChangeHealthServerRpc(float amountChanged, NetworkObjectReference target)
    {
        if (NetworkManager == null || !NetworkManager.IsListening)
        {
            return;
        }
        if (target.TryGet(out NetworkObject networkTarget))
        {
            // The target must have a PlayerController; the resulting ClientRpc runs on all
            // clients.
            networkTarget.transform.GetComponent<PlayerController>().ChangeHealthClientRpc(amountChanged);
        }
    }
    
    /// <summary>
    /// Both getters return a pair of [maximum, current].
    /// </summary>
    public float[] GetHealthValue() { return new[] { totalHealth, healthVal }; }
    public float[] GetOxygenValue() { return new[] { totalOxygen, oxygenVal }; }
}
