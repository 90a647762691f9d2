/*
 * Keeps one music player alive across scene loads: the first instance persists and plays its
 * AudioSource, and later copies destroy their own GameObject.
 */
using UnityEngine;

public class BackgroundMusic : MonoBehaviour {

    public static BackgroundMusic instance;

    public AudioSource audio;

    void Awake()
    {
        if(instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

    }

	// Use this for initialization
	void Start () {
	
        audio.Play();
        
	}
	
}
