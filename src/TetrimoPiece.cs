/*
 * One block of a tetrimo: it exposes its child sprite's sorting order and alpha, gives its
 * collider size, and finds which grid piece lies closest.
 */
using UnityEngine;

public class TetrimoPiece : MonoBehaviour
{
    private SpriteRenderer _spriteRenderer;

    public BoxCollider2D coll;

    public GridPiece lastNearestGridPiece;

    public int SortingOrder { get { return spriteRenderer.sortingOrder; } set { spriteRenderer.sortingOrder = value; } }

    public void setAlpha(float alpha)
    {
        // The renderer is re-fetched on every call; the tint is reset to white, so only the alpha
        // comes from the argument.
        _spriteRenderer = this.GetComponentInChildren<SpriteRenderer>();

        if (_spriteRenderer != null)
        {
            _spriteRenderer.color = new Color(1, 1, 1, alpha);
        }

    }

    public SpriteRenderer spriteRenderer
    {
        get
        {
            if(_spriteRenderer == null)
            {
                _spriteRenderer = this.GetComponentInChildren<SpriteRenderer>();
            }

            return _spriteRenderer;
        }
    }

    private void Awake()
    {
        coll = GetComponentInChildren<BoxCollider2D>();

    }
       
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// World-space bounds size of the child collider found in Awake.
    /// </summary>
    public Vector2 GetColliderSize()
    {
        return coll.bounds.size;
    }


    public void SetNearestGridPiece()
    {
        var childs = Grid.instance.gridPieces.ToArray();

        // Linear scan by world distance; strict < keeps the earlier piece on ties, and an empty
        // grid throws here.
        GridPiece nearestGridPiece = childs[0];
        float dist = Vector3.Distance(childs[0].transform.position, transform.position);

        foreach(GridPiece t in childs)
        {
            float distToPiece = Vector3.Distance(t.transform.position, transform.position);

            if(distToPiece < dist)
            {
                nearestGridPiece = t;
                dist = distToPiece;
            }
        }

        // The result is stored rather than returned; callers read lastNearestGridPiece.
        lastNearestGridPiece = nearestGridPiece;
    }
}
