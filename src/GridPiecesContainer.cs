/*
 * Recenters this object so that the mean local position of the grid's pieces lands on the object's
 * former local position.
 */
using UnityEngine;

public class GridPiecesContainer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public Vector3 GetCenterPosition()
    {
        var childs = Grid.instance.gridPieces.ToArray();

        Vector3 average = new Vector3();

        foreach(GridPiece t in childs)
        {
            average += t.transform.localPosition;
        }

        // An empty grid makes this divide by zero, leaving NaN components.
        average /= childs.Length;


        return average;
    }

    public void MoveToCenter()
    {
        Vector3 currentGroupCenterLocalPos = GetCenterPosition();
        Vector3 relativeZeroPointCenterLocalPos = transform.localPosition;

        // Example: with the object at (0,0,0) and the pieces averaging (2,1,0), the object ends at
        // (-2,-1,0).
        Vector3 dif = relativeZeroPointCenterLocalPos - currentGroupCenterLocalPos;

        transform.localPosition = dif;
    }
}
