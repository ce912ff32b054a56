/*
 * Gathers the game scene's effects behind the static fxMan, set in Awake so other scripts can call
 * it directly. Sounds play as one-shots through aud, and each particle method moves a single
 * shared system to a point and replays it. Update hides powerUp 0.3 s after it shows, and eases an
 * active helicopter toward a point 6 above and 8 ahead of the player.
 */
using UnityEngine;

/// <summary>
/// Sounds, particles, the helicopter and the frenzy rainbow of the game scene.
/// </summary>
public class FxManager : MonoBehaviour
{
    public static FxManager fxMan;
    public AudioSource aud, music;
    public AudioClip ouch, pow, newBest, explosion, horn, popo, bell, shutter;
    public AudioClip[] peopleVoices;
    public ParticleSystem coinPs, treePs, explosionPs;
    public GameObject firePrefab, helicopter, rainbow;
    public float trafficSpeed = 20;
    public Transform powerUp;

    Transform player;
    Vector3 heliOffset = new Vector3(0, 6, 8);

    void Awake()
    {
        fxMan = this;
    }

    void Start()
    {
        // There must be an active object tagged Player when Start runs.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        // The IsInvoking check keeps one hide pending at a time, so each appearance lasts about
        // 0.3 s.
        if (powerUp != null && powerUp.gameObject.activeInHierarchy && !IsInvoking("HidePowerUp"))
            Invoke("HidePowerUp", 0.3f);

        if (helicopter.activeSelf)
            helicopter.transform.position = Vector3.Lerp(helicopter.transform.position, player.position + heliOffset, Time.deltaTime * 2);
    }

    void HidePowerUp()
    {
        powerUp.gameObject.SetActive(false);
    }

    public void PlayOuchSound()
    {
        aud.PlayOneShot(ouch);
    }

    public void PlayPowSound()
    {
        aud.PlayOneShot(pow);
    }

    public void PlayNewBestSound()
    {
        aud.PlayOneShot(newBest);
    }

    public void PlayExplosionSound()
    {
        aud.PlayOneShot(explosion);
    }

    public void PlayHornSound()
    {
        aud.PlayOneShot(horn);
    }

    public void PlayPopoSound()
    {
        aud.PlayOneShot(popo);
    }

    public void BellRing()
    {
        aud.PlayOneShot(bell);
    }

    public void GlobalAudioPlayer(AudioClip clip)
    {
        aud.PlayOneShot(clip);
    }

    public void PauseMusic(bool pause)
    {
        if (pause)
            music.Pause();
        else
            music.UnPause();
    }

    public void CoinParticle(Vector3 pos)
    {
        // The system is shared, so a second call moves it away from the first position.
        coinPs.transform.position = pos;
        coinPs.Play();
    }

    public void TreeParticle(Vector3 pos)
    {
        treePs.transform.position = pos;
        treePs.Play();
    }

    public void ExplosionParticle(Vector3 pos)
    {
        explosionPs.transform.position = pos;
        explosionPs.Play();
    }

    public GameObject GetFirePS()
    {
        // A copy of the inactive template is inactive too, so it is turned on here; the caller
        // keeps the copy.
        GameObject fire = Instantiate(firePrefab);
        fire.SetActive(true);
        return fire;
    }

    public void ActivateHelicopter(Vector3 pos)
    {
        // The helicopter is placed at the offset at once, so Update's easing starts at the target.
        helicopter.transform.position = pos + heliOffset;
        helicopter.SetActive(true);
    }

    public void ResetRainbow()
    {
        rainbow.SetActive(false);
    }
}
