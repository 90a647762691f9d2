/*
 * A tool for building tetrimo shapes. Each left click toggles the filled state of the grid piece
 * under the mouse and tracks the selection. The generate button turns the selected cells into a
 * new tetrimo object made of copies of a seed piece, then recentres it, gives it a collider and
 * moves it to a generation spot.
 */
using System.Collections.Generic;
using UnityEngine;

public class TetrimoGenerator : MonoBehaviour
{
    public List<GridPiece> clickedGridPieces;
    public GameObject seedTetrimoPiece;

    public GameObject generationSpot;

    private void Awake()
    {
        clickedGridPieces = new List<GridPiece>();
    }


    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            GridPiece gridPieceClicked = GetClickedGridPiece();

            if(gridPieceClicked != null)
            {
                if (gridPieceClicked.isFilled == false)
                {
                    gridPieceClicked.SetFilled(true);
                    clickedGridPieces.Add(gridPieceClicked);
                }
                else
                {
                    gridPieceClicked.SetFilled(false);
                    // Remove does nothing when the piece was filled without being clicked here.
                    clickedGridPieces.Remove(gridPieceClicked);
                }
            }

           
        }
    }

    public GridPiece GetClickedGridPiece()
    {
        GridPiece gridPieceClicked = null;

        Vector3 touchPos = Input.mousePosition;
        // The screen point is projected at depth 10 from the camera, and a zero-direction raycast
        // then acts as a point test.
        touchPos.z = 10f;
        Vector3 pos = Camera.main.ScreenToWorldPoint(touchPos);
        var hit = Physics2D.Raycast(pos, Vector2.zero);

        if (hit)
        {
            var component = hit.transform.GetComponentInParent<GridPiece>();

            if (component != null)
            {
                gridPieceClicked = component;
            }
        }
        else
        {
            Debug.Log("nothing hitted");
        }

        return gridPieceClicked;
    }

    public void OnGenerateButtonClick()
    {
        if(clickedGridPieces.Count>0)
        {
            GameObject newTetrimo = new GameObject();
            newTetrimo.name = "New Generated Tetrimo (RENAME)";

            Tetrimo tetrimoComponent =  newTetrimo.AddComponent<Tetrimo>();

            int curIndex = 0;
            // Cells are visited in grid order, so piece names 0, 1, 2... follow the grid, not the
            // click order.
            foreach (GridPiece gp in Grid.instance.gridPieces)
            {
                if (clickedGridPieces.Contains(gp) == true)
                {
                    GameObject newTetrimoPiece = Instantiate(seedTetrimoPiece);
                    newTetrimoPiece.name = curIndex.ToString();

                    // Each copy takes its cell's world position before parenting; SetParent keeps
                    // world position by default, so the layout survives.
                    newTetrimoPiece.transform.position = gp.transform.position;

                    newTetrimoPiece.transform.SetParent(newTetrimo.transform);

                    curIndex++;
                }

            }

            //Rescan as child of this Gameobject

            tetrimoComponent.tetrimoPieces = tetrimoComponent.GetChildTetrimoPieces();



            tetrimoComponent.MoveTetrimoPiecesToCenter();
            tetrimoComponent.GenerateCollider();

            // The whole object is moved last, so the pieces keep their layout relative to it.
            newTetrimo.transform.position = generationSpot.transform.position;
        }


    }
}
