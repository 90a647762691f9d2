/*
 * Drives the tutorial completion UI. OnCompletedGraphic pops a graphic in from zero to the scale
 * it had in Awake. TutorialManagerCanvas shows or hides the completion elements and handles the
 * next and skip buttons. The next button loads the following TutorialSettings on TutorialManager,
 * or after the last one ends the tutorial.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class OnCompletedGraphic : MonoBehaviour
{
    public Vector3 originalScale;
    public RectTransform rect;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
        originalScale = rect.localScale;
    }


    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void Show()
    {
        this.gameObject.SetActive(true);
    }
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public IEnumerator ZoomIn()
    {
        rect.localScale = Vector3.zero;

        float t = 0.0f;

        float time = 0.2f;
        while (t < 1)
        {
            // Scales over 0.2 s; t isn't clamped in the loop, so the line after it sets the exact
            // original scale.
            transform.localScale = Vector3.Lerp(Vector3.zero, originalScale, t);

            t += Time.deltaTime / time;

            yield return new WaitForEndOfFrame();
        }
        transform.localScale = originalScale;


    }

}

public class TutorialManagerCanvas : MonoBehaviour {


    public GameObject tutorialCompletedElements;

    public OnCompletedGraphic[] onCompletedGraphics;

    public Button nextStepButton;

	// Use this for initialization
	void Awake () {

        onCompletedGraphics = GetComponentsInChildren<OnCompletedGraphic>(true);
	
	}
	
	void Start () {

       
	
	}


    void Update () {
	
	}

    public void OnNextStepButtonClick()
    {
        // Advances only while a later tutorial exists; e.g. with 3 settings, indexes 0 and 1
        // advance and 2 ends the tutorial.
        if (TutorialManager.instance.tutorialsSettings.Length - 1 > TutorialManager.instance.tutorialToShowIndex)
        {
            TutorialManager.instance.tutorialToShowIndex++;
            // Destroys the finished tutorial's pieces before the next set is spawned.
            TetrimoSpawner.instance.Reset(false);
            TutorialSettings nextTutorial = TutorialManager.instance.InitializeTutorial(TutorialManager.instance.tutorialToShowIndex);
            TutorialManager.instance.currentShownTutorial = nextTutorial;
            TutorialManager.instance.ShowTutorialStep(nextTutorial, 0);
        }

        else
        {
            TutorialManager.instance.EndTutorial();
        }

        // The completion elements are hidden in both branches.
        ActivateOnCompletedElements(false);
    }

    public void ActivateOnCompletedElements(bool value , TutorialSettings tutorial = null)
    {

        // Every completion graphic is hidden first so one from an earlier tutorial doesn't stay
        // visible; passing false only hides.
        DeactivateOnCompletedGraphics();
        tutorialCompletedElements.gameObject.SetActive(value);

        if(value == true && tutorial != null)
        {
            tutorial.onCompletedGraphic.Show();
            StartCoroutine(tutorial.onCompletedGraphic.ZoomIn());
        }
    }
    public void OnSkipButtonClick()
    {
        TutorialManager.instance.EndTutorial();
    }


    public void DeactivateOnCompletedGraphics()
    {
        foreach (OnCompletedGraphic o in onCompletedGraphics)
        {
            o.Hide();
        }
    }

    public void Deactivate()
    {
        this.gameObject.SetActive(false);
    }


}
