/*
 * Moves the player car by setting its rigidbody velocity every physics step from the Run, Left and
 * Right buttons on UIManager.uiMan. Forward speed eases toward the top speed at acc per second, or
 * toward zero at brake per second. Sideways speed is plus or minus steer, and vertical speed pulls
 * the car toward a target height. Jumps and power-ups raise that height or the top speed for a
 * while and end on Invoke timers. Die stops control, and EndRound later reports the distance to
 * GameManager.
 */
using UnityEngine;

/// <summary>
/// Drives the player car from the touch buttons: speed, steering, jumps, power-ups, frenzy and death.
/// </summary>
public class CarController : MonoBehaviour
{
    public Rigidbody rig;
    public bool run, CanRun = true, IsJumping, hasPower;
    public int selectedPow;
    public float speed = 30, acc, steer, brake;
    public float kmScale;
    public int km;
    public GameObject missile;
    public ParticleSystem dust, skid;

    /// <summary>
    /// startZ and groundY come from the position in Start; forwardSpeed is the z velocity that
    /// FixedUpdate keeps setting.
    /// </summary>
    float forwardSpeed, startZ, groundY;
    float jumpHeight = 2, flyHeight = 4, boost = 1.5f;
    bool crazy, nitro, flying;
    Color dustColor, skidColor;

    void Awake()
    {
        rig = GetComponent<Rigidbody>();
    }

    void Start()
    {
        startZ = transform.position.z;
        groundY = transform.position.y;
        dustColor = dust.startColor;
        skidColor = skid.startColor;
    }

    void Update()
    {
        if (CanRun)
        {
            // Distance is truncated to whole units: 250 past the start with kmScale 100 gives km
            // 2.
            km = (int)((transform.position.z - startZ) / kmScale);
            UIManager.uiMan.UpdateDist(km.ToString());
            UIManager.uiMan.UpdateSpeedText(forwardSpeed);
        }
    }

    void FixedUpdate()
    {
        if (CanRun)
        {
            run = UIManager.uiMan.run.pressed;

            if (run)
                forwardSpeed = Mathf.MoveTowards(forwardSpeed, TopSpeed(), acc * Time.deltaTime);
            else
                forwardSpeed = Mathf.MoveTowards(forwardSpeed, 0, brake * Time.deltaTime);

            // Pressing both buttons cancels to zero sideways speed.
            float side = 0;
            if (UIManager.uiMan.left.pressed)
                side -= steer;
            if (UIManager.uiMan.right.pressed)
                side += steer;

            float height = groundY;
            if (flying)
                height += flyHeight;
            else if (IsJumping)
                height += jumpHeight;

            // Vertical speed is five times the height error, so 2 below the jump height gives 10
            // upward and shrinks as the gap closes; the body has no gravity, so this term alone
            // sets the height.
            rig.velocity = new Vector3(side, (height - transform.position.y) * 5, forwardSpeed);
        }
    }

    float TopSpeed()
    {
        // crazy and nitro each multiply by 1.5 and stack: 30 becomes 45, then 67.5.
        float top = speed;
        if (crazy)
            top *= boost;
        if (nitro)
            top *= boost;
        return top;
    }

    public void Jump()
    {
        IsJumping = true;
        // Cancelling first means a new jump restarts the one-second timer instead of an older
        // timer ending it early.
        CancelInvoke("Land");
        Invoke("Land", 1);
    }

    void Land()
    {
        // Land clears flying too, so one Land ends both a 1 s jump and a 4 s flight.
        IsJumping = false;
        flying = false;
    }

    public void Die(Vector3 hitPoint, bool crash, bool endRound)
    {
        // With CanRun false, Update and FixedUpdate stop, and the body keeps its last velocity
        // plus any forces.
        CanRun = false;
        run = false;

        if (crash)
        {
            rig.AddExplosionForce(10, hitPoint, 10, 1, ForceMode.Impulse);
            FxManager.fxMan.ExplosionParticle(transform.position);
            FxManager.fxMan.PlayExplosionSound();
            GameManager.gameMan.folCam.Shake();
            GameManager.gameMan.SlowMo(0.5f, 1);
        }
        else
            rig.useGravity = true;

        if (endRound)
            Invoke("EndRound", 1);
    }

    void EndRound()
    {
        GameManager.gameMan.EndRound(km);
    }

    public void GoCrazy()
    {
        crazy = true;
        FxManager.fxMan.rainbow.SetActive(true);
    }

    public void UnCrazy()
    {
        crazy = false;
        FxManager.fxMan.ResetRainbow();
    }

    /// <summary>
    /// The original colours captured in Start are left untouched, so DeactivateSand can restore
    /// them.
    /// </summary>
    public void ActivateSand(Color sand, Color skid)
    {
        dust.startColor = sand;
        this.skid.startColor = skid;
    }

    public void DeactivateSand()
    {
        dust.startColor = dustColor;
        skid.startColor = skidColor;
    }

    public void UsePowerUp()
    {
        // Values 1 to 5 choose the power; any other value does nothing but still clears hasPower.
        switch (selectedPow)
        {
            case 1:
                Jump();
                break;

            case 2:
                nitro = true;
                // Speed jumps straight to the boosted top. After EndNitro, holding Run eases it
                // back down at acc per second toward the normal top.
                forwardSpeed = TopSpeed();
                Invoke("EndNitro", 3);
                break;

            case 3:
                // The copy starts 3 ahead of the car and moves 40 faster than it; it must be
                // activated because the template is inactive.
                GameObject m = Instantiate(missile, transform.position + transform.forward * 3, transform.rotation);
                m.tag = "Missile";
                m.SetActive(true);
                m.GetComponent<Rigidbody>().velocity = transform.forward * (forwardSpeed + 40);
                break;

            case 4:
                flying = true;
                // IsJumping is set as well, so Land clears both flags after 4 s, and a pending 1 s
                // jump timer is cancelled so it cannot end the flight early.
                IsJumping = true;
                CancelInvoke("Land");
                Invoke("Land", 4);
                break;

            case 5:
                // The coin power adds 10 to the round's coins and to the bank.
                ProgressManager.progress.collectedCoins += 10;
                Bank.myBank.myMoney += 10;
                UIManager.uiMan.UpdateCoinsText();
                break;
        }

        hasPower = false;
    }

    void EndNitro()
    {
        nitro = false;
    }
}
