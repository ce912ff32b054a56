/*
 * Runs the menu's tap-to-fly minigame. Play spends one ticket, restores the pipes and the bird to
 * the positions saved in Start, and starts scrolling. Update then moves each pipe pair left and
 * wraps it to the far end with a new random height. AddScore counts a passed pipe, and GameOver
 * stops scrolling and freezes the bird by making its body kinematic.
 */
using UnityEngine;

/// <summary>
/// Tap-to-fly minigame in the menu. Each play costs a ticket; pipe pairs scroll toward the bird
/// and wrap around to the far end.
/// </summary>
public class Floopy : MonoBehaviour
{
    public bool IsDead;
    public MenuUIManager menuUI;

    public Rigidbody bird;
    public Transform[] pipes;

    public float pipeSpeed = 0.5f, pipeSpacing = 0.6f, minY = -0.2f, maxY = 0.2f;

    private int score;
    private bool playing;
    private Vector3 birdStart;
    private Vector3[] pipeStarts;

    void Start()
    {
        // Start positions are taken once, so every Play restarts from the same layout.
        birdStart = bird.transform.localPosition;

        pipeStarts = new Vector3[pipes.Length];
        for (int i = 0; i < pipes.Length; i++)
        {
            pipeStarts[i] = pipes[i].localPosition;
        }
    }

    void Update()
    {
        if (playing && !IsDead)
        {
            float birdX = bird.transform.localPosition.x;

            foreach (Transform pipe in pipes)
            {
                Vector3 pos = pipe.localPosition;
                pos.x -= pipeSpeed * Time.deltaTime;

                // A pair more than one spacing behind the bird jumps ahead by count × spacing:
                // with 3 pairs and spacing 3, a pair at -3.01 moves to 5.99 at a random height
                // between minY and maxY.
                if (pos.x < birdX - pipeSpacing)
                {
                    pos.x += pipes.Length * pipeSpacing;
                    pos.y = Random.Range(minY, maxY);
                }

                pipe.localPosition = pos;
            }
        }
    }

    public void Play()
    {
        // With no tickets nothing resets and no game starts.
        if (Bank.myBank.myTickets == 0) return;

        Bank.myBank.myTickets--;
        ProgressManager.progress.SaveCoins();
        menuUI.UpdateTicketText();

        score = 0;
        menuUI.UpdateFloopyText(0);

        for (int i = 0; i < pipes.Length; i++)
        {
            pipes[i].localPosition = pipeStarts[i];
        }

        IsDead = false;
        playing = true;
        menuUI.FloopyStartSound();

        bird.transform.localPosition = birdStart;
        // The bird is released from kinematic and its velocity cleared, so it starts falling from
        // rest.
        bird.isKinematic = false;
        bird.velocity = Vector3.zero;
    }

    public void AddScore()
    {
        score++;
        menuUI.UpdateFloopyText(score);
        menuUI.PipeSound();
    }

    public void GameOver()
    {
        IsDead = true;
        playing = false;
        menuUI.FloopyDieSound();
        bird.isKinematic = true;
    }
}
