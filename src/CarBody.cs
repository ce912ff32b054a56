/*
 * Handles each trigger the player car's body enters, dispatching by tag: deadly traffic, trains
 * and holes, plus jump pads, coins, power-up pickups, NPC hits, biome zones and best-score
 * markers. Coins fill a craze meter. At 100 it puts the CarController into crazy mode, then drains
 * at crazePowerDrain per second and restores the car when it is empty. NPC hits count toward stars
 * and a helicopter only while the car is not crazy.
 */
using UnityEngine;

public class CarBody : MonoBehaviour
{
    public CarController controller;

    float crazePower, crazePowerDrain = 10;
    int npcsKilled;
    bool CanGoCrazy = true;

    void Start()
    {
        // The controller sits three levels up the hierarchy; this replaces any value set in the
        // Inspector.
        controller = transform.parent.parent.parent.GetComponent<CarController>();
    }

    void Update()
    {
        ReduceCraziness();
    }

    void OnTriggerEnter(Collider c)
    {
        

        if (c.tag == "TrafficCar")
        {
            if (controller.CanRun)
            {
                TrafficCar car = c.GetComponent<TrafficCar>();

                // A wrecked traffic car does not kill the player, but an object with this tag and
                // no TrafficCar does.
                if (car != null)
                {
                    if (car.IsAlive)
                        controller.Die(c.transform.position, true, true);
                }
                else
                    controller.Die(c.transform.position, true, true);

                if (car != null)
                {
                    car.Explode(transform.position);
                }
                else
                {
                    // Objects without TrafficCar are thrown by physics instead, with a force of a
                    // third of the car's forward speed.
                    Rigidbody tRig = c.GetComponent<Rigidbody>();
                    if (tRig != null)
                    {
                        tRig.isKinematic = false;
                        tRig.GetComponent<BoxCollider>().isTrigger = false;
                        tRig.AddExplosionForce(controller.rig.velocity.z / 3f, transform.position, 2, 0.5f, ForceMode.Impulse);
                    }
                }
            }
        }
        else if (c.tag == "Train")
        {
            if (controller.CanRun)
            {
                controller.Die(c.transform.position, true, true);

                Rigidbody tRig = c.GetComponent<Rigidbody>();
                tRig.isKinematic = false;
                tRig.AddExplosionForce(controller.rig.velocity.z / 2f, transform.position, 2, 1f, ForceMode.Impulse);
                // Unparenting lets the hit object move free of its parent.
                tRig.transform.parent = null;
            }
        }
        else if (c.tag == "Jump")
        {
            // The pad animates only if the car is not already jumping, but Jump is still called
            // every time.
            if (!controller.IsJumping)
                c.GetComponent<Animator>().SetTrigger("JumpPad");

            controller.Jump();
        }
        else if (c.tag == "Coin")
        {
            // Coins collected in mid-jump do not fill the craze meter.
            if (!controller.IsJumping)
                IncreaseCrazyPow();

            FxManager.fxMan.CoinParticle(c.transform.position);
            c.gameObject.SetActive(false);

            ProgressManager.progress.collectedCoins++;
            Bank.myBank.myMoney++;
            UIManager.uiMan.UpdateCoinsText();
        }
        else if (c.tag == "Pick")
        {
            // The pickup becomes the current power-up only when there is none yet or the previous
            // one is inactive.
            if (FxManager.fxMan.powerUp != null)
            {
                if (!FxManager.fxMan.powerUp.gameObject.activeInHierarchy)
                {
                    FxManager.fxMan.powerUp = c.transform;
                    FxManager.fxMan.PlayPowSound();
                }
            }
            else
            {
                FxManager.fxMan.powerUp = c.transform;
                FxManager.fxMan.PlayPowSound();
            }

            if (!controller.hasPower)
                SelectPowerUp();
        }
        else if (c.tag == "Hole")
        {
            if (controller.CanRun)
                controller.Die(c.transform.position, false, true);
        }

        else if (c.tag == "Tree")
            FxManager.fxMan.TreeParticle(c.transform.position);

        else if (c.tag == "NPC")
        {
            if (CanGoCrazy)
            {
                npcsKilled++;
                // Only the first three kills add stars; the third also calls the helicopter.
                if (npcsKilled < 4)
                {
                    UIManager.uiMan.AddStar(npcsKilled);

                    if (npcsKilled > 2)
                        FxManager.fxMan.ActivateHelicopter(transform.position);
                }
            }
        }

        else if (c.tag == "Biome")
        {
            BiomeFx fx = c.GetComponent<BiomeFx>();
            controller.ActivateSand(fx.sandColor, fx.skidColor);
        }

        else if (c.tag == "Best")
        {
            c.GetComponentInChildren<ParticleSystem>().Play();
            FxManager.fxMan.PlayNewBestSound();
        }
    }

    void OnTriggerExit(Collider c)
    {
        if (c.tag == "Biome")
        {
            controller.DeactivateSand();
        }
    }
    void SelectPowerUp()
    {
        // The int overload returns 1 to 5; the result is stored as the selected power and spun on
        // the wheel.
        int rand = Random.Range(1, 6);
        controller.selectedPow = rand;
        controller.hasPower = true;
        UIManager.uiMan.RunPowerWheel(rand);
    }

    void IncreaseCrazyPow()
    {
        crazePower += GameManager.gameMan.coinPower;
        UIManager.uiMan.UpdateCrazySlider(crazePower);

        // CanGoCrazy blocks a second trigger while the meter drains; for example, with a coinPower
        // of 25 the fourth coin reaches 100.
        if (crazePower >= 100 && CanGoCrazy)
        {
            GoCrazy();
            UIManager.uiMan.ShowGoCrazy();
        }
    }

    void GoCrazy()
    {
        CanGoCrazy = false;
        controller.GoCrazy();
    }

    void ReduceCraziness()
    {
        if (!CanGoCrazy)
        {
            // At the default drain of 10 per second, a full meter of 100 empties in 10 seconds.
            crazePower = Mathf.MoveTowards(crazePower, 0, Time.deltaTime * crazePowerDrain);
            UIManager.uiMan.UpdateCrazySlider(crazePower);

            if (crazePower <= 0)
            {
                CanGoCrazy = true;
                controller.UnCrazy();
            }
        }
    }
}
