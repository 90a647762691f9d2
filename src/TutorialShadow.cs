using UnityEngine;

public class TutorialShadow : MonoBehaviour {

    /// <summary>
    /// TutorialManager reads this to place obscured pieces one order below the shadow.
    /// </summary>
    public int SortingOrder
    {
        get{
            return sr.sortingOrder;
            }
        set{
            sr.sortingOrder = value;
            }
    }

    SpriteRenderer sr;

    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
