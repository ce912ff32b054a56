using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Kept across scenes: loads scenes behind the loading screen, plays sounds that outlive a scene
/// and spawns the selected car in the game scene.
/// </summary>
public class PlayerMaker : MonoBehaviour
{
    public static PlayerMaker pMaker;

    public GameObject[] cars;
    public GameObject loading;

    void Awake()
    {
        pMaker = this;
    }

    public void LoadScene(int i)
    {
        loading.SetActive(true);
        SceneManager.LoadScene(i);
    }

    public void HideLoading()
    {
        loading.SetActive(false);
    }

    public void PlayGlobalSound(AudioClip clip)
    {
        GetComponent<AudioSource>().PlayOneShot(clip);
    }

    public GameObject MakePlayer()
    {
        GameObject player = Instantiate(cars[PlayerPrefs.GetInt("SelectedCar")]);
        player.SetActive(true);
        return player;
    }
}
