/*
 * Drives the main menu camera rig. A click on the car or the gift, or a UI button, triggers a
 * camera animation to one view, and Escape returns to the idle view or toggles an exit prompt.
 * IsZoomedOut gates every move away from idle, so a view must be left through GoToIdle before
 * another can open; the At* flags record which view is active. It also runs the free-gift timer
 * from the saved TotalDriveTime value and works with MenuUIManager, which Start links back to this
 * object.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    private Animator camAnim;

    public Animator ToDoAnim, uiAnim;

    public Transform TappyWings;

 


    /// <summary>
    /// freeRoatation is true while the player rotates the car; CameraHandler and physics run only
    /// then.
    /// </summary>
    private bool ToDoActive, freeRoatation;

    public bool IsZoomedOut = true, CanInteract = true;

    public bool AtFlappy, AtShop, AtGift, AtExit;

    private bool CanTakeGift;

    public int giftTime = 60;

    private CameraHandler camHandler;
    private Rigidbody rig;
    private ConstantForce cForce;

    private Quaternion startRot;

    public CarsManager carMan;

    private MenuUIManager menuUi;

    public AudioSource radio;

    public ParticleSystem giftCoinPs;

    public void PlayGame()
    {
        PlayerMaker.pMaker.LoadScene(2); //game scene is 2;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Resets the time scale in case the previous scene left it paused or slowed.
        Time.timeScale = 1;

        camAnim = GetComponent<Animator>();
        camHandler = GetComponent<CameraHandler>();

        rig = GetComponent<Rigidbody>();
        cForce = GetComponent<ConstantForce>();

        startRot = transform.rotation;

        // Needs an object tagged UI that carries MenuUIManager; the back-reference lets that
        // script call GoToIdle, MakeGiftAvailable and HideGiftDoubler.
        menuUi = GameObject.FindGameObjectWithTag("UI").GetComponent<MenuUIManager>();
        menuUi.menuMan = this;

        PlayerMaker.pMaker.HideLoading();

        CheckGift();
    }

    // Update is called once per frame
    void Update()
    {
        if (!freeRoatation && CanInteract)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // On a miss, hit stays default and its collider is null, so the null check below
                // covers that case.
                Physics.Raycast(ray, out hit);
                if (hit.collider != null)
                {                    
                    if (hit.collider.tag == "CarBody") ActivatFreeRotation();

                    if(hit.collider.tag == "Gift")
                    {
                        // The first tap on the gift moves the camera there; a second tap opens it
                        // only once the timer has run out.
                        if (!AtGift) GoToGift();
                        else if (CanTakeGift)
                        {
                            TakeGift();
                        }
                    }
                }
            }

            // Eases the rig back to its starting rotation each frame, undoing any turn left over
            // from free rotation.
            transform.rotation = Quaternion.Lerp(transform.rotation, startRot, Time.deltaTime * 5f);
        }

        // Escape also leaves the car view's free rotation.
        if (CanInteract) BackButton();

        RotateWings();

        // Fades the radio out while at the Floopy view and back to full volume elsewhere.
        if (AtFlappy) radio.volume = Mathf.Lerp(radio.volume, 0, Time.deltaTime);
        else radio.volume = Mathf.Lerp(radio.volume, 1, Time.deltaTime);
    }

    private void RotateWings()
    {
        TappyWings.Rotate(transform.up * Time.deltaTime * 600f); // 600 = speed
    }

    private void ActivatFreeRotation()
    {
        if(IsZoomedOut)
        {
            freeRoatation = true;

            camHandler.enabled = true;
            // Turning off kinematic and enabling the constant force hands the rig to physics;
            // DeactivatFreeRotation reverses all three.
            rig.isKinematic = false;
            cForce.enabled = true;

            camAnim.SetTrigger("GoToCar");

            IsZoomedOut = false;

            uiAnim.SetTrigger("AllOut");
            uiAnim.SetTrigger("CarsIn");

            carMan.DisableUnWantedButtons();

            ToDoAnim.SetTrigger("TapOut");
        }
       
    }

    private void DeactivatFreeRotation()
    {
        freeRoatation = false;

        camHandler.enabled = false;
        rig.isKinematic = true;
        cForce.enabled = false;

        uiAnim.SetTrigger("AllIn");
        uiAnim.SetTrigger("CarsOut");

        ToDoAnim.SetTrigger("TapIn");
    }

    public void GoToSettings()
    {
        if (IsZoomedOut)
        {
            camAnim.SetTrigger("GoToSettings");
            IsZoomedOut = false;
        }
    }

    public void GoToTasks()
    {
        if (IsZoomedOut)
        {
            camAnim.SetTrigger("GoToTasks");
            ToDoAnim.SetTrigger("PopUp");
            ToDoActive = true;

            IsZoomedOut = false;
        }
    }

    public void GoToShop()
    {
        if (IsZoomedOut)
        {
            camAnim.SetTrigger("GoToShop");
            IsZoomedOut = false;

            AtShop = true;
        }
    }

    public void GoToFloopy()
    {
        if (IsZoomedOut)
        {
            camAnim.SetTrigger("GoToFloopy");
            uiAnim.SetTrigger("CoinsOut");
            uiAnim.SetTrigger("TicketIn");
            IsZoomedOut = false;

            AtFlappy = true;
        }
    }

    public void GoToGift()
    {
        if (IsZoomedOut)
        {
            IsZoomedOut = false;
            AtGift = true;

            menuUi.Click_UI();
            menuUi.All_UI_Out();
            camAnim.SetTrigger("Gift");

            if (!CanTakeGift) menuUi.GiftButton(true);
        }
    }

    private void HideToDo()
    {
        ToDoAnim.SetTrigger("Hide");
    }

    /// <summary>
    /// Escape from any view goes back to idle; from idle, the first press asks to exit and the
    /// second press cancels the prompt.
    /// </summary>
    private void BackButton()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!IsZoomedOut)
            {
                menuUi.All_UI_In();
                menuUi.BackSound();
                carMan.ShowSelectedCar();
                GoToIdle();
            }
            else
            {
                if(!AtExit)
                {
                    AtExit = true;
                    menuUi.AskExit();
                }
                else
                {
                    menuUi.Exit(false);
                    AtExit = false;
                }
            }
        }
    }

    public void UnAtExit()
    {
        AtExit = false;
    }

    public void GoToIdle()
    {
        if(!IsZoomedOut)
        {
            camAnim.SetTrigger("GoToIdle");

            // Only one of the to-do panel or free rotation is undone per call, since only one view
            // can be open at a time.
            if(ToDoActive)
            {
                HideToDo();
                ToDoActive = false;
            }else if(freeRoatation)
            {
                DeactivatFreeRotation();
            }

            if(AtFlappy)
            {
                uiAnim.SetTrigger("CoinsIn");
                uiAnim.SetTrigger("TicketOut");
            }
            else if(AtGift)
            {
               // The gift button is shown on entry only when the gift is not ready, so it is
               // hidden here under the same condition.
               if(!CanTakeGift) menuUi.GiftButton(false);

            }

            AtGift = false;
            AtFlappy = false;
            AtShop = false;

            IsZoomedOut = true;
        }
    }


    /// <summary>
    /// The saved drive time is treated as seconds; once it reaches giftTime the gift unlocks,
    /// otherwise the remaining wait is shown.
    /// </summary>
    private void CheckGift()
    {
        int i = PlayerPrefs.GetInt("TotalDriveTime", 0);
        Debug.Log(i);
        if(i >= giftTime)
        {
            MakeGiftAvailable();
        }
        else
        {
            ShowGiftTime(i);
        }
    }

    public void MakeGiftAvailable()
    {
        CanTakeGift = true;
        menuUi.giftHeaderT.text = "Free Gift"; // free gift or waiting gift
        menuUi.giftText.text = string.Empty;
        ToDoAnim.SetTrigger("GiftBounce");
        menuUi.GiftButton(false);
    }

    private void ShowGiftTime(int t)
    {
        // Splits the remaining seconds into minutes and seconds: giftTime 60 and t 15 leave 45,
        // shown as 00:45.
        int remainTime = giftTime - t;
        int m = remainTime / 60;
        int s = remainTime % 60;
        Debug.Log(m);
        menuUi.giftHeaderT.text = "再开一会"; //wait for next gift
        menuUi.giftText.text = m.ToString("00") + ":" + s.ToString("00") + " 分钟";
    }

    private void TakeGift()
    {
        if(AtGift && CanTakeGift)
        {
            // Resetting the saved time restarts the wait; HideGiftDoubler later shows the full
            // giftTime through ShowGiftTime(0).
            PlayerPrefs.SetInt("TotalDriveTime", 0); // reset timer
            CanTakeGift = false;
            ToDoAnim.SetTrigger("OpenGift");
            // Invoke finds methods by name, so renaming PlayGiftCoinPs or ShowGiftDoubler breaks
            // these delays without any error.
            Invoke("PlayGiftCoinPs", .4f);
            Bank.myBank.myMoney += 100; // 100 coins just for gift

            menuUi.UpdateCoinsText();
            ProgressManager.progress.SaveCoins();

            // The back button stays hidden until HideGiftDoubler turns it on again, so the player
            // must answer the doubler offer first.
            menuUi.BackDeActive();

            Invoke("ShowGiftDoubler", 2f);

        }
    }

    private void ShowGiftDoubler()
    {
        menuUi.Gift2x(true);
    }

    public void DoubleGiftCoins()
    {

    }

    public void HideGiftDoubler()
    {
        ShowGiftTime(0);
        menuUi.GiftButton(true);
        menuUi.Gift2x(false);
        menuUi.BackActive();
    }

    private void PlayGiftCoinPs()
    {
        giftCoinPs.Play();
        menuUi.CoinRainSound();
    }
}
