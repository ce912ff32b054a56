/*
 * Acts as the static uiMan instance for the run screen. It drives an Animator through triggers for
 * pause, power-ups, game over, stars and coin feedback, and updates the distance, speed and coin
 * texts. Pause and Continue set Time.timeScale and AudioListener.pause together. Restart and
 * BackToMenu reset time, rainbow and audio before loading scene 2 or scene 1. The Animator runs on
 * unscaled time so its animations still play while timeScale is 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager uiMan;
    public TouchControls left, right, run;
    public Text distanceText, coinsText, tDist, tCoins;
    public Text bestScore;
    public Text speedText;

    public Slider crazySlider;
    public bool powerReady;
    public GameObject pJump, pNos, pFly, pShoot, pCoin, coin2xButton;
    public GameObject heliFrame;
    public Transform rays;
    public AudioClip ScoreInSound;

    private Outline speedOutline;
    private Animator anim;
    private CarController player;
    public int roundCoins;
    public StandaloneInputModule module;

    public void Restart()
    {
        

        GameManager.gameMan.IsPaused = false;
        GameManager.gameMan.SlowMo(1, .1f);
        // timeScale and AudioListener.pause are global, so both are reset here; otherwise the
        // paused state would carry into the loaded scene.
        Time.timeScale = 1;
        FxManager.fxMan.ResetRainbow();
        anim.updateMode = AnimatorUpdateMode.UnscaledTime;


        PlayerMaker.pMaker.LoadScene(2);
     

        AudioListener.pause = false;

    }

    public void BackToMenu()
    {
        GameManager.gameMan.IsPaused = false;
        GameManager.gameMan.SlowMo(1, .1f);
        Time.timeScale = 1;
        FxManager.fxMan.ResetRainbow();
        anim.updateMode = AnimatorUpdateMode.UnscaledTime;


        PlayerMaker.pMaker.LoadScene(1);
        AudioListener.pause = false;

    }

    void Awake()
    {
        uiMan = this;
    }// Awake


    void Start()
    {
       
        anim = GetComponent<Animator>();
        // Unscaled time lets the pause and game over animations play when timeScale is 0.
        anim.updateMode = AnimatorUpdateMode.UnscaledTime;

        player = GameObject.FindGameObjectWithTag("Player").GetComponent<CarController>();

        int longest = PlayerPrefs.GetInt("longestDist");
        // Shows one more than the stored best, e.g. 41 becomes "New BEST: 42 KM"; a missing key
        // reads as 0.
        longest++;
        bestScore.text = "New BEST: " + longest + " KM";

        speedOutline = speedText.GetComponent<Outline>();

    }

    void Update()
    {
        RotateRays();
    }

    void RotateRays()
    {
        if (rays.gameObject.activeInHierarchy)
        {
            // Rotates 14 degrees per second; with timeScale 0, deltaTime is 0, so the rays stop
            // while paused.
            rays.Rotate(transform.forward * 14 * Time.deltaTime);
        }
    }

    public void UsePower()
    {
        print(powerReady);
        // A power fires only when the wheel is armed and the car is not jumping; HidePowerUI then
        // clears powerReady so the same power cannot fire twice.
        if (powerReady && !player.IsJumping)
        {
            print(222);
            player.UsePowerUp();
            HidePowerUI();
        }
    }

    public void UpdateDist(string dist)
    {
        distanceText.text = dist + " km";
    }

    public void UpdateSpeedText(float speed)
    {
        // F0 rounds to a whole number, so 87.6 shows "88 km/h"; the outline turns grey below half
        // of the player's speed field, e.g. below 50 when that is 100.
        speedText.text = speed.ToString("F0") + " km/h";
        if (speed < player.speed / 2) speedOutline.effectColor = (Color.grey);
        else speedOutline.effectColor = (Color.red);
    }

    public void RunPowerWheel(int powNum)
    {
        anim.SetTrigger("PowIn");
        powerReady = true;
        // Values 1 to 5 show one icon each; any other value still arms powerReady and plays PowIn
        // with no icon.
        switch (powNum)
        {
            case 1:
                pJump.SetActive(true);
                break;

            case 2:
                pNos.SetActive(true);
                break;

            case 3:
                pShoot.SetActive(true);
                break;

            case 4:
                pFly.SetActive(true);
                break;

            case 5:
                pCoin.SetActive(true);
                break;
        }
    }

    public void HidePowerUI()
    {
        anim.SetTrigger("PowOut");
        powerReady = false;
        // All five icons are hidden whichever one was shown.
        pJump.SetActive(false);
        pNos.SetActive(false);
        pShoot.SetActive(false);
        pFly.SetActive(false);
        pCoin.SetActive(false);
    }

    public void Pause()
    {
        anim.SetTrigger("Pause");
        GameManager.gameMan.IsPaused = true;
        // timeScale 0 halts FixedUpdate and any movement scaled by deltaTime until Continue sets
        // it back to 1.
        Time.timeScale = 0;
        FxManager.fxMan.PauseMusic(true);
        AudioListener.pause = true;
    }

    public void Continue()
    {
        anim.SetTrigger("UnPause");
        GameManager.gameMan.IsPaused = false;
        Time.timeScale = 1;
        FxManager.fxMan.PauseMusic(false);

        AudioListener.pause = false;
    }

    public void GameOver(string dist)
    {
        tDist.text = dist;
        // The coin total is copied as displayed at game over, and PowOut also plays so the power
        // panel leaves with the score screen.
        tCoins.text = coinsText.text;
        anim.SetTrigger("GameOver");
        anim.SetTrigger("PowOut");
        Invoke("ScoreIn", 0.2f);
    }

    void ScoreIn()
    {
        anim.SetTrigger("ScoreIn");
        // The double-coins button stays offered only when the round earned at least 10 coins.
        if (roundCoins < 10) coin2xButton.SetActive(false);
    }

    public void AddStar(int i)
    {
        // Only stars 1 to 3 animate; the third also shows heliFrame, and higher values do nothing.
        if (i < 4)
        {
            anim.SetTrigger("Star" + i);
            FxManager.fxMan.PlayPopoSound();
            if (i == 3) heliFrame.SetActive(true);
        }
    }

    public void UpdateCrazySlider(float value_)
    {
        crazySlider.value = value_;
        anim.SetTrigger("Coin");
    }

    public void UpdateCoinsText()
    {
        coinsText.text = ProgressManager.progress.collectedCoins.ToString();
    }

    public void PopoSound()
    {
        FxManager.fxMan.GlobalAudioPlayer(ScoreInSound);
    }

    public void GetDoubleCoins()
    {
        if (coin2xButton.activeInHierarchy)
        {

        }

        Debug.Log(66);

     }//GetDoubleCoins

    public void Give2xCoins()
    {
        // Hiding the button first keeps it from being used twice.
        coin2xButton.SetActive(false);
        
        // The shown total is doubled while the bank gains one more roundCoins; e.g. 15 shows 30
        // and adds 15 before SaveCoins.
        int tCoin = roundCoins*2;
        
        tCoins.text = tCoin.ToString();
        Bank.myBank.myMoney += roundCoins;
        ProgressManager.progress.SaveCoins();
    }//Give2XCoins
    
    public void ShowGoCrazy()
    {
        anim.SetTrigger("GoCrazy");
    }
}//class
