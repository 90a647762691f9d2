/*
 * Holds the score behind a static instance that Grid, Tetrimo and the save code change.
 */
using UnityEngine;

public class ScoreHandler : MonoBehaviour
{
    public static ScoreHandler instance;

    public int score;

    void Awake()
    {
        instance = this;
    }
}
