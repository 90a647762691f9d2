/*
 * Animates a tutorial pointer sprite: it fades the child SpriteRenderer between transparent and
 * the colour read in Awake, and slides the object between two points. MoveAndFade chains these
 * into an endless loop of appear, slide and vanish. StopMoveAndHide stops the coroutines on this
 * component and makes the sprite transparent.
 */
using UnityEngine;
using System.Collections;

public class TutorialHand : MonoBehaviour {

    SpriteRenderer sr;

    /// <summary>
    /// DOFadeIn always fades back to this colour, so later alpha changes never become the target.
    /// </summary>
    Color originalColor;

    float fadeDuration = 0.4f;
    /// <summary>
    /// Passed as the slide duration in seconds.
    /// </summary>
    float translationVelocity = 1.5f; 

    void Awake()
    {
        sr = GetComponentInChildren<SpriteRenderer>();

        originalColor = sr.color;

    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public IEnumerator DOFadeIn()
    {
        Color startColor = sr.color;
        Color endColor = originalColor;

        yield return StartCoroutine(DOFade(startColor, endColor, fadeDuration));
    }

    public IEnumerator DOFadeOut()
    {

        Color startColor = sr.color;

        Color endColor = sr.color;
        endColor.a = 0;

        yield return StartCoroutine(DOFade(startColor, endColor, fadeDuration));
    }


    IEnumerator DOFade(Color startColor , Color endColor, float duration)
    {


        float t = 0.0f;

        while (t < 1)
        {

            sr.color = Color.Lerp(startColor, endColor, t);


            // t grows by the fraction of the duration each frame; e.g. 0.4 s at 0.02 s per frame
            // takes 20 frames. The final assignment snaps to endColor so the fade doesn't stop
            // short.
            t += (Time.deltaTime / duration);
            if (t >= 1)
            {
                sr.color = endColor;
            }
            yield return new WaitForEndOfFrame();
        }

    }


    public IEnumerator LerpTowardsTarget(Vector3 startPos , Vector3 endPos , float duration)
    {

        float t = 0.0f;

        while (t < 1)
        {

            // Lerps in 2D, so z is 0 until the last frame assigns endPos with its own z.
            transform.position = Vector2.Lerp(startPos, endPos,t);

            t += Time.deltaTime / duration;

            if (t >= 1)
            {
                transform.position = endPos;
            }

            yield return new WaitForEndOfFrame();
        }


    }

    public void SetTransparent()
    {
        Color temp = sr.color;
        temp.a = 0;
        sr.color = temp;
    }




    public IEnumerator MoveAndFade(Vector3 startPos , Vector3 endPos)
    {

        // Never exits on its own; it runs until its coroutine is stopped.
        while (true)
        {

            SetTransparent();
            transform.position = startPos;
            yield return StartCoroutine(DOFadeIn());
            yield return StartCoroutine(LerpTowardsTarget(startPos, endPos, translationVelocity));
            yield return StartCoroutine(DOFadeOut());
            yield return new WaitForEndOfFrame();

        }



    }

    public void StopMoveAndHide()
    {

        StopAllCoroutines();
        SetTransparent();


    }



}
