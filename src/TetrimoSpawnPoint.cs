using UnityEngine;

public class TetrimoSpawnPoint : MonoBehaviour {

    public Tetrimo assignedTetrimo;

    public SpriteRenderer sr;

    public int originalSortingOrder;

    public int SortingOrder
    {
        get
        {
            return sr.sortingOrder;
        }
        set
        {
            sr.sortingOrder = value;
        }
    }

	// Use this for initialization
	void Awake () {
        sr = GetComponent<SpriteRenderer>();
        // Captured before anything changes it, so tutorial code can restore this order after
        // pushing the point behind the shadow.
        originalSortingOrder = sr.sortingOrder;
	
	}
	

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
