/*
 * One board cell. SetFilled flips its state and shows the filled graphic, using the sprite of the
 * tetrimo prefab named in tetrimoThatFillsName.
 */
using UnityEngine;

public class GridPiece : MonoBehaviour
{
    public bool isFilled;
    public bool isTutorialFillable;
    public string tetrimoThatFillsName;

    public SpriteRenderer blockShader;
    public SpriteRenderer graphicWhenFilled;

    int originalSortingOrder;

    void Awake()
    {
        // Recorded in Awake, so the order set when the scene is built (1 in Scenes) is what
        // SetIlluminated(false) restores.
        originalSortingOrder = graphicWhenFilled.sortingOrder;
    }

    public void SetFilled(bool value)
    {
        isFilled = value;
        graphicWhenFilled.enabled = value;
        ShowFilledLook();
    }

    // The look of the tetrimo that filled the piece.
    public void ShowFilledLook()
    {
        Tetrimo tetrimo = Resources.Load<Tetrimo>("Tetrimos/" + tetrimoThatFillsName);
        // A name with no prefab gives a null sprite, so callers set the name before SetFilled, as
        // Grid and Tetrimo both do.
        graphicWhenFilled.sprite = tetrimo == null ? null : tetrimo.GetComponentInChildren<SpriteRenderer>(true).sprite;
    }

    // Above the tutorial shadow, or back where it was.
    public void SetIlluminated(bool value)
    {
        int sortingOrder = value ? TutorialManager.instance.tutorialShadow.SortingOrder + 1 : originalSortingOrder;
        graphicWhenFilled.sortingOrder = sortingOrder;
        blockShader.sortingOrder = sortingOrder + 1;
    }

    public void SetTutorialFillable(bool value)
    {
        isTutorialFillable = value;
    }
}
