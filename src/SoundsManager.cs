/*
 * Plays the failed-move sound through the AudioSource assigned when the scene is built.
 */
using UnityEngine;

public class SoundsManager : MonoBehaviour
{
    public static SoundsManager instance;

    public AudioSource moveFailedSound;

    void Awake()
    {
        instance = this;
    }

    public void PlayMoveFailed()
    {
        moveFailedSound.Play();
    }
}
