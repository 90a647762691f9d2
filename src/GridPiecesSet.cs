/*
 * A serializable row or column of grid pieces that can report whether it is full or fully
 * previewed, empty its pieces, and swap the sprites of its filled pieces to a highlight.
 */
using UnityEngine;

[System.Serializable]
public class GridPiecesSet
{
    public enum Type
    {
        column, row
    }

    public Type setType;
    [SerializeField]
    public GridPiece[] gridPieces;

    public GridPiecesSet(int count,Type setType)
    {
        this.setType = setType;
        // Slots start null and must be assigned before any other method runs.
        this.gridPieces = new GridPiece[count];
    }

    /// <summary>
    /// An empty set counts as filled.
    /// </summary>
    public bool AllPiecesFilled()
    {
        bool areAllPiecesFilled = true;

        foreach(GridPiece p in gridPieces)
        {
            if (p.isFilled == false)
            {
                areAllPiecesFilled = false;
            }
        }

        return areAllPiecesFilled;
    }

    /// <summary>
    /// True when every unfilled piece has its block shader enabled, so no empty cell lacks a
    /// preview.
    /// </summary>
    public bool CanHighLight()
    {
        bool canHighLight = true;

        foreach (GridPiece p in gridPieces)
        {
            if (!p.isFilled && p.blockShader.enabled==false)
            {
                canHighLight = false;
            }
        }


        return canHighLight;
    }

    public void Clean()
    {
        foreach (GridPiece p in gridPieces)
            p.SetFilled(false);
    }

    public void HighLight()
    {
        foreach (GridPiece p in gridPieces)
        {
            if(p.isFilled == true)
                p.graphicWhenFilled.sprite = Resources.Load<Sprite>("fangkuai1_light");
        }
    }
}
