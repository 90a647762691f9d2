/*
 * Keeps the board as a flat, row-major list of GridPieces. Awake also builds, once, 2 × size sets
 * that view the same pieces first as rows and then as columns. Clearing, scoring and the game-over
 * test run over these structures, and the save code reads and writes the board in list order.
 * Awake must run only after every GridPiece exists below it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grid : MonoBehaviour
{
    public static Grid instance;

    public List<GridPiece> gridPieces;

    public GridPiecesSet[] gridPiecesSets;

    public int size;

    void Awake()
    {
        instance = this;

        gridPieces = new List<GridPiece>(GetComponentsInChildren<GridPiece>(true));
        // Assumes a square board: 100 pieces give size 10.
        size = (int)System.Math.Round(System.Math.Sqrt(gridPieces.Count));
        gridPiecesSets = new GridPiecesSet[size * 2];

        for (int i = 0; i < size; i++)
        {
            gridPiecesSets[i] = new GridPiecesSet(size, GridPiecesSet.Type.row);
            gridPiecesSets[size + i] = new GridPiecesSet(size, GridPiecesSet.Type.column);

            for (int j = 0; j < size; j++)
            {
                // With size 10, i = 2 and j = 7, row set 2 gets piece 27 and column set 12 gets
                // piece 72.
                gridPiecesSets[i].gridPieces[j] = gridPieces[i * size + j];
                gridPiecesSets[size + i].gridPieces[j] = gridPieces[j * size + i];
            }
        }
    }

    public void CleanCompletedRowsAndColumns()
    {
        // Full sets are all collected before any is cleaned, so a piece lying in both a full row
        // and a full column still counts for both.
        List<GridPiecesSet> completed = new List<GridPiecesSet>();

        foreach (GridPiecesSet set in gridPiecesSets)
        {
            if (set.AllPiecesFilled())
                completed.Add(set);
        }

        foreach (GridPiecesSet set in completed)
            set.Clean();

        // Each cleared line is worth size points: a row and a column cleared together on a 10
        // board add 20.
        ScoreHandler.instance.score += completed.Count * size;
    }

    public bool IsGameOver()
    {
        foreach (Tetrimo t in TetrimoSpawner.instance.spawnedTetrimos)
        {
            // Empty slots are skipped, so with every slot empty the game counts as over.
            if (t != null && CanBePlacedSomewhere(t))
                return false;
        }

        return true;
    }

    bool CanBePlacedSomewhere(Tetrimo t)
    {
        Vector3 first = t.tetrimoPieces[0].transform.localPosition;

        for (int row = 0; row < size; row++)
        {
            for (int column = 0; column < size; column++)
            {
                bool fits = true;

                foreach (TetrimoPiece p in t.tetrimoPieces)
                {
                    // Cells are tried as the first piece's position, and the other pieces follow
                    // by offset, with y up meaning a row up. For T4u, whose first piece is at (0,
                    // 0.5), the piece at (-1, -0.5) has offset (-1, -1) and lands at row + 1,
                    // column - 1.
                    Vector3 offset = p.transform.localPosition - first;
                    int r = row - (int)System.Math.Round(offset.y);
                    int c = column + (int)System.Math.Round(offset.x);

                    if (r < 0 || r >= size || c < 0 || c >= size || gridPieces[r * size + c].isFilled)
                        fits = false;
                }

                if (fits)
                    return true;
            }
        }

        return false;
    }

    public void refreshShaders()
    {
        foreach (GridPiece p in gridPieces)
        {
            p.blockShader.enabled = false;
            p.ShowFilledLook();
        }
    }

    public GridPieceConfiguration[] GetCurrentGridConfiguration()
    {
        GridPieceConfiguration[] configs = new GridPieceConfiguration[gridPieces.Count];

        for (int i = 0; i < configs.Length; i++)
        {
            // "," parses to an empty, unfilled entry, which the next two lines overwrite.
            configs[i] = new GridPieceConfiguration(",");
            configs[i].ActivationState = gridPieces[i].isFilled;
            configs[i].TetrimoThatFillsName = gridPieces[i].tetrimoThatFillsName;
        }

        return configs;
    }

    public void SetGridByConfiguration(GridPieceConfiguration[] configs)
    {
        for (int i = 0; i < configs.Length; i++)
        {
            gridPieces[i].tetrimoThatFillsName = configs[i].TetrimoThatFillsName;
            gridPieces[i].SetFilled(configs[i].ActivationState);
        }
    }

    public void TurnOffAllTutorialFillablePieces()
    {
        foreach (GridPiece p in gridPieces)
            p.SetTutorialFillable(false);
    }
}
