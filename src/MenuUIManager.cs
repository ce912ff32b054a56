/*
 * Runs the menu's UI layer. It eases the car stat sliders toward target values, fills task, coin,
 * ticket and score texts from TaskManager, Bank and saved preferences, and fires Animator triggers
 * that slide panels in and out. MenuManager calls its panel and sound methods, and it calls back
 * into MenuManager to lock input and unlock the gift. It also runs the "having fun" prompt, a
 * small state machine over two flags that leads either to a store rating with a coin reward or to
 * an email feedback step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuUIManager : MonoBehaviour
{
    // car infos with sliders
    public Slider speedSlider, accSlider, steerSlider, brakeSlider, resolutionSlider;
    /// <summary>
    /// These are the targets the sliders ease toward each frame; setting these fields, not the
    /// sliders, animates a change.
    /// </summary>
    public float speed, acc, steer, brake;
    public float slidingSpeed = 3f;

    public Text selectBuy, coinsText, ticketText, ticketNotif, floopyText, longestDistText;
    public Text carNameText, carSpecialtyText, giftText, giftHeaderT;

    public Text[] tasks, taskProgs, prices;
    public GameObject[] ticks, ticketButtons;

    public GameObject backbutton;
    public GameObject ratingsButton;

    private Animator anim;

    public Transform ring;

    private AudioSource aud;
    public AudioClip click, jump, floopyPipe, floopyStart, floopyDie, coinRain;
    public AudioClip buy, carNav, back, ticketCollect, play, selectsound, wobble, pop;

    public ParticleSystem ticketPs;

    public MenuManager menuMan;

    private bool playerLikestheGame = false, asking4Feedback = false;

    private bool IsConnectedToInternet = false;

    /// <summary>
    /// id indexes ticketButtons and the per-task ticketTaken key, so it must match one of the three
    /// task slots.
    /// </summary>
    public void CollectTicket(int id)
    {
        ticketButtons[id].SetActive(false);
        Bank.myBank.myTickets++;
        UpdateTicketText();
        ProgressManager.progress.SaveCoins();
        PlayerPrefs.SetInt("ticketTaken" + id, 1);
        PlayTicketPs();

        bool[] tasksDone = TaskManager.tasker.CheckTaskProgress();

        // When all three tasks are done, TaskDay is written before UpdateTaskText runs so that
        // InitTasks reads the new value, and the ticks are swapped back to progress texts.
        if (tasksDone[0] && tasksDone[1] && tasksDone[2])
        {

            Debug.Log("ALL");
            PlayerPrefs.SetInt("TaskDay", 99);
            UpdateTaskText();
            for (int i = 0; i < 3; i++)
            {
                taskProgs[i].gameObject.SetActive(true);
                ticks[i].SetActive(false);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        // Unscaled time keeps menu animations running even when Time.timeScale is zero.
        anim.updateMode = AnimatorUpdateMode.UnscaledTime;

        aud = GetComponent<AudioSource>();

        UpdateTaskText();
        UpdateTicketText();

        // Invoked by name after 0.3 s, so renaming UpdateCoinsText breaks this call without any
        // error.
        Invoke("UpdateCoinsText", 0.3f);

        UpdateHighScoreText();

        SetPrices();
    }

    void SetPrices()
    {

    }

    // Update is called once per frame
    void Update()
    {

        speedSlider.value = Mathf.Lerp(speedSlider.value, speed, Time.deltaTime * slidingSpeed);
        steerSlider.value = Mathf.Lerp(steerSlider.value, steer, Time.deltaTime * slidingSpeed);
        accSlider.value = Mathf.Lerp(accSlider.value, acc, Time.deltaTime * slidingSpeed);
        brakeSlider.value = Mathf.Lerp(brakeSlider.value, brake, Time.deltaTime * slidingSpeed);

        if(ring!=null)
        ring.Rotate(transform.up * 200 * Time.deltaTime); // ring rotation for shop
    }

    public void UpdateTaskText()
    {
        string[] s = TaskManager.tasker.InitTasks();
        bool[] tasksDone = TaskManager.tasker.CheckTaskProgress();

        int firstTaskType = PlayerPrefs.GetInt("DailyTaskType" + 0);

        for (int i = 0; i < s.Length; i++)
        {
            // Task types follow the first one in order and wrap once to 0: if TotalTaskTypes is 3,
            // a first type of 1 gives 1, 2, 0.
            int taskType = firstTaskType + i; // task order is  0,1,2

            if (taskType == TaskManager.tasker.TotalTaskTypes)
            {
                taskType = 0; // all the types are done ->start all over
            }

            // With a first type of 2 the third slot would be 4, past the single wrap, so it is
            // forced to 1, giving 2, 0, 1.
            if(i==2 && firstTaskType == 2) // if 2nd task is already distance task, third one should only be different from 2
            {
                taskType = 1; 
            }

            tasks[i].text = s[i];
            taskProgs[i].text = TaskManager.tasker.GiveTaskProgressText(i, taskType); // taskType for destroy type

            if (tasksDone[i])
            {
                // The ticket button reappears only if this slot's ticket has not been collected
                // yet.
                if (PlayerPrefs.GetInt("ticketTaken" + i, 0) == 0) ticketButtons[i].SetActive(true);
                taskProgs[i].gameObject.SetActive(false);
                ticks[i].SetActive(true);
            }


        }
    }

    private void UpdateHighScoreText()
    {
        longestDistText.text = PlayerPrefs.GetInt("longestDist") + " KM";
    }

    public void UpdateSelectButton(string text_)
    {
        selectBuy.text = text_;
    }

    public void UpdateCoinsText()
    {
        coinsText.text = Bank.myBank.myMoney.ToString();
    }

    public void UpdateTicketText()
    {
        ticketText.text = Bank.myBank.myTickets.ToString();
        ticketNotif.text = ticketText.text;
    }

    public void All_UI_In()
    {
        anim.SetTrigger("AllIn");
    }

    public void All_UI_Out()
    {
        anim.SetTrigger("AllOut");
    }

    public void GiftButton(bool show)
    {
        if(show) anim.SetTrigger("FreeGiftIn");
        else anim.SetTrigger("FreeGiftOut");
    }

    public void Gift2x(bool show)
    {
        if (show) anim.SetTrigger("Gift2xIn");
        else anim.SetTrigger("Gift2xOut");
    }

    public void UpdateFloopyText(int score)
    {
        floopyText.text = score.ToString();
    }

    public void MoreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
    }

    /*--------------------------AUDIOS----------------------------*/

    public void Click_UI()
    {
        aud.PlayOneShot(click);
    }

    public void Click_Settings()
    {
        aud.PlayOneShot(click);
    }

    public void JumpSound()
    {
        aud.PlayOneShot(jump);
    }
    public void PipeSound()
    {
        aud.PlayOneShot(floopyPipe);
    }
    public void FloopyStartSound()
    {
        aud.PlayOneShot(floopyStart);
    }

    public void SelectSound()
    {
        aud.PlayOneShot(selectsound);
    }

    public void FloopyDieSound()
    {
        aud.PlayOneShot(floopyDie);
    }

    public void CoinRainSound()
    {
        aud.PlayOneShot(coinRain);
    }

    public void CarNavButtonSound()
    {
        aud.PlayOneShot(carNav);
    }

    public void BuySound()
    {
        aud.PlayOneShot(buy);
    }

    public void BackSound()
    {
        aud.PlayOneShot(back);
    }

    public void PlaySound()
    {
        PlayerMaker.pMaker.PlayGlobalSound(play);
    }

    public void TicketCollectSound()
    {
        aud.PlayOneShot(ticketCollect);
    }

    public void WobbleSound()
    {
        aud.PlayOneShot(wobble);
    }

    private void PlayTicketPs()
    {
        ticketPs.Play();
    }

    public void AskExit()
    {
        anim.SetTrigger("Exit");
        HideMainUI();
    }

    public void Exit(bool quit)
    {
        if (quit)
        {
            Application.Quit();
        }
        else
        {
            anim.SetTrigger("DontExit");
            ShowMainUI();
        }
    }

    public void ShowRatingsButton()
    {
        // MinCars defaults to 1, so the button appears once more than one car is owned and the
        // player has not rated; I_Love_It raises MinCars to the current car count.
        int minCars = PlayerPrefs.GetInt("MinCars", 1);
        if(menuMan.carMan.totalBoughtCars > minCars)
        {
            int hasRated = PlayerPrefs.GetInt("HasRated", 0);

            if (hasRated == 1) return;

            ratingsButton.SetActive(true);
        }
    }

    public void HideRatingsButton()
    {
        ratingsButton.SetActive(false);
    }

    /// <summary>
    /// After the request finishes, calls back with false on any request error and true otherwise.
    /// </summary>
    IEnumerator checkInternetConnection(System.Action<bool> action)
    {
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            action(false);
        }
        else
        {
            action(true);
        }
        www.Dispose();
    }

    /// <summary>
    /// Resets both flags so the prompt starts on its first screen; menu input stays locked until
    /// HideHavingFun.
    /// </summary>
    public void AskHavingFun()
    {
        playerLikestheGame = false;
        asking4Feedback = false;
        menuMan.CanInteract = false;
        anim.SetTrigger("ShowFun");
        HideMainUI();

        // The result arrives later; until then IsConnectedToInternet keeps its previous value,
        // which SendToStore reads.
        StartCoroutine(checkInternetConnection((isConnected) =>
        {
            if (isConnected)
            {
                IsConnectedToInternet = true;
            }
            else
            {
                IsConnectedToInternet = false;
            }
        }));
    }

    private void HideHavingFun()
    {
        anim.SetTrigger("HideFun");
        ShowMainUI();
        menuMan.CanInteract = true;
    }

    public void SendMaiL()
    {
        // Skipped once the player has said they like the game.
        if (!playerLikestheGame) GetComponent<EmailSender>().SendEmail();
    }

    /// <summary>
    /// On the first screen, Love sets playerLikestheGame and asks for a rating, and a second Love
    /// goes to the store; Hate on the first screen opens the feedback screen, where Love sends the
    /// email and Hate closes the prompt.
    /// </summary>
    public void I_Love_It()
    {
        if (asking4Feedback) // if its the second screen and just send gifts
        {
            SendMaiL(); // send msg & feedback
            // Storing the current count means ShowRatingsButton waits until at least one more car
            // is bought.
            PlayerPrefs.SetInt("MinCars", menuMan.carMan.totalBoughtCars); // 2 and greater we should not ask again
            HideHavingFun();
            return;
        }

        if (!playerLikestheGame)
        {
            playerLikestheGame = true;
            AskForRating();
        }
        else
        {
            SendToStore();
        }
    }

    public void I_Hate_It()
    {
        // On the rating screen Hate just closes the prompt; the checks after it then do nothing
        // because playerLikestheGame is true.
        if (playerLikestheGame) HideHavingFun();
       
        if(!asking4Feedback)
        {
            if (!playerLikestheGame)
            {
                AskForFeedback();
                asking4Feedback = true;
            }
        }
        else if(asking4Feedback)
        {
            HideHavingFun(); 
        }
    }

    public void AskForRating()
    {
        anim.SetTrigger("Ask4Rating");
    }

    public void AskForFeedback()
    {
        anim.SetTrigger("Ask4Feedback");
    }

    public void SendToStore()
    {
        // Grants 300 coins and marks HasRated, which stops ShowRatingsButton from showing the
        // button again; when offline, a message appears and the prompt stays open.
        if (IsConnectedToInternet)
        {
            Bank.myBank.myMoney += 300;
            ProgressManager.progress.SaveCoins();
            UpdateCoinsText();
            PlayerPrefs.SetInt("HasRated", 1);
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.TelneVex.CrossyBrakes");
            HideHavingFun();
            HideRatingsButton();
        }
        else
        {
            anim.SetTrigger("ShowMessage");
        }
    }

    public void ShowMainUI()
    {
        anim.SetTrigger("AllIn");
        // The back button returns after a 0.2 s delay through a by-name Invoke.
        Invoke("BackActive", .2f);
    }

    public void HideMainUI()
    {
        anim.SetTrigger("AllOut");
    }

    public void BackActive()
    {
        backbutton.SetActive(true);
    }

    public void BackDeActive()
    {
        backbutton.SetActive(false);
    }

    public void GetFreeTicket()
    {
        Debug.Log("Player Want Take One Free Ticket");
    }

    /*---------------------------GIVE REWARDS-------------------------------*/

    public void GiveFreeTicket()
    {
        //20% to get 2 Tickets
        if(Random.Range(0, 100) < 20)
        {
            // A roll of 0 to 99 below 20 gives two tickets; any other roll gives one.
            Bank.myBank.myTickets += 2;
            Debug.Log("Player Want Take One Free Ticket");
        }
        else
        {
            Bank.myBank.myTickets++;
        }

        UpdateTicketText();
    }

    public void GetFreeGift()
    {
        Debug.Log("Get Free Gift;");
    }

    public void GiveFreeGift()
    {
        Debug.Log("System Gives Gift;");
        menuMan.MakeGiftAvailable();
        // 999 stays at or above giftTime (60 by default), so CheckGift on the next menu load keeps
        // the gift available.
        PlayerPrefs.SetInt("TotalDriveTime", 999); //set 999 due to make gift avaliable
    }

    public void GiveGift2x()
    {
        Debug.Log("System Gives Two Gifts;");

        // Added on top of the 100 that TakeGift already gave; HideGiftDoubler then resets the gift
        // panel to the full wait.
        Bank.myBank.myMoney += 150; // 250 instead 100 !!

        UpdateCoinsText();
        ProgressManager.progress.SaveCoins();

        menuMan.HideGiftDoubler();
    }
}
