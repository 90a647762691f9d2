/*
 * Tracks whether the game is playing or over. On Start it restores the saved game or, when none
 * exists, waits for a first tetrimo spawn, and only then offers the tutorial. GameOver waits its
 * delay, marks the game over and erases the save, so the next Start begins fresh.
 */
using UnityEngine;
using System.Collections;

public class BramerexGameManager : MonoBehaviour
{
    public enum GameState
    {
        playing, gameover
    }

    public static BramerexGameManager instance;

    public GameState gameState;

    void Awake()
    {
        instance = this;
    }

    IEnumerator Start()
    {
        if (!GameStateSerializer.LoadSavedState(Grid.instance, TetrimoSpawner.instance, ScoreHandler.instance))
            yield return StartCoroutine(TetrimoSpawner.instance.TetrimoSpawnRoutine(true));

        TutorialManager.instance.ShowIfNeverAppeared();
    }

    public IEnumerator GameOver(float delay)
    {
        yield return new WaitForSeconds(delay);

        gameState = GameState.gameover;
        GameStateSerializer.DeleteSavedState();
    }
}
