/*
 * A draggable shape made of TetrimoPieces. While dragged, it follows the tracked touch at
 * bigScale. showShaders and CanBeReleasedOverGrid match each piece to its nearest GridPiece and
 * check that cell. PlaceOverGrid then fills those cells, adds to the score and frees the tetrimo's
 * slot; otherwise ReturnToSpawnPoint glides it back at spawn scale. MoveTetrimoPiecesToCenter and
 * GenerateCollider fit a newly made tetrimo around its pieces.
 */
using UnityEngine;
using System.Collections;

public class Tetrimo : MonoBehaviour
{
    public int weight;
    public TetrimoPiece[] tetrimoPieces;

    public int originalSortingOrder;

    [HideInInspector]
    public TetrimoSpawnPoint assignedSpawnPoint;

    [HideInInspector]
    public Vector3 originalSpawnPos;

    [HideInInspector]
    public Vector3 bigScale;

    public int SortingOrder
    {
        set
        {
            foreach (TetrimoPiece p in tetrimoPieces)
                p.SortingOrder = value;
        }
    }

    public void OnDrag()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            // Only the touch whose finger InputHandler tracks moves the tetrimo. A z of 10 gives
            // ScreenToWorldPoint a depth, and z is then flattened to 0.
            if (touch.fingerId == InputHandler.touch_Id)
            {
                Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 10f));
                pos.z = 0;
                transform.position = pos;
            }
        }

        transform.localScale = bigScale;
    }

    public void showShaders()
    {
        Grid.instance.refreshShaders();

        // This call also refreshes each piece's lastNearestGridPiece, which the loop below and
        // PlaceOverGrid read.
        if (CanBeReleasedOverGrid())
        {
            foreach (TetrimoPiece p in tetrimoPieces)
                p.lastNearestGridPiece.blockShader.enabled = true;

            foreach (GridPiecesSet set in Grid.instance.gridPiecesSets)
            {
                if (set.CanHighLight())
                    set.HighLight();
            }
        }
    }

    public bool CanBeReleasedOverGrid()
    {
        foreach (TetrimoPiece p in tetrimoPieces)
        {
            p.SetNearestGridPiece();
            GridPiece gridPiece = p.lastNearestGridPiece;

            // Each piece must land on an empty cell, within half its collider width of that cell's
            // centre.
            if (gridPiece.isFilled || Vector3.Distance(gridPiece.transform.position, p.transform.position) > p.GetColliderSize().x / 2)
                return false;

            if (TutorialManager.instance.isShowingTutorial && !gridPiece.isTutorialFillable)
                return false;
        }

        return true;
    }

    public void PlaceOverGrid()
    {
        foreach (TetrimoPiece p in tetrimoPieces)
        {
            p.lastNearestGridPiece.tetrimoThatFillsName = name;
            p.lastNearestGridPiece.SetFilled(true);
        }

        // One point per piece: an I3h adds 3.
        ScoreHandler.instance.score += tetrimoPieces.Length;

        Tetrimo[] spawned = TetrimoSpawner.instance.spawnedTetrimos;
        // The slot is emptied rather than removed, so the other tetrimos keep their slot
        // positions.
        spawned[System.Array.IndexOf(spawned, this)] = null;
        assignedSpawnPoint.assignedTetrimo = null;

        Destroy(gameObject);
    }

    public void StopDrag()
    {
        transform.localScale = Vector3.one * TetrimoSpawner.instance.scaleFactorOnSpawnPoint;
    }

    public void ReturnToSpawnPoint(float time)
    {
        StartCoroutine(DOOnReturnToSpawnPointRoutine(time));
    }

    public IEnumerator DOOnReturnToSpawnPointRoutine(float time)
    {
        Vector3 startPos = transform.position;
        transform.localScale = Vector3.one * TetrimoSpawner.instance.scaleFactorOnSpawnPoint;

        // t grows by deltaTime / time each frame, so the glide lasts about time seconds. The line
        // after the loop snaps to the exact spawn position, which t never quite reaches.
        for (float t = 0; t < 1; t += Time.deltaTime / time)
        {
            transform.position = Vector3.Lerp(startPos, originalSpawnPos, t);
            yield return null;
        }

        transform.position = originalSpawnPos;
    }

    public TetrimoPiece[] GetChildTetrimoPieces()
    {
        return GetComponentsInChildren<TetrimoPiece>();
    }

    public void MoveTetrimoPiecesToCenter()
    {
        Vector3 center = Vector3.zero;

        foreach (TetrimoPiece p in tetrimoPieces)
            center += p.transform.localPosition;

        center /= tetrimoPieces.Length;

        foreach (TetrimoPiece p in tetrimoPieces)
            p.transform.localPosition -= center;
    }

    public void GenerateCollider()
    {
        Vector3 min = tetrimoPieces[0].transform.localPosition;
        Vector3 max = min;

        foreach (TetrimoPiece p in tetrimoPieces)
        {
            min = Vector3.Min(min, p.transform.localPosition);
            max = Vector3.Max(max, p.transform.localPosition);
        }

        BoxCollider2D box = gameObject.AddComponent<BoxCollider2D>();
        box.offset = (min + max) / 2;
        // The span between the outer piece centres plus one piece's size: three pieces in a row at
        // x = -1, 0 and 1 give a width of 2 plus one piece width.
        box.size = (Vector2)(max - min) + tetrimoPieces[0].coll.size;
    }
}
