/*
 * Remembers the canvas's sorting order at Awake, so that ResetOriginalSortingOrder can undo any
 * SetSortingOrder.
 */
using UnityEngine;

public class InGameGUI : MonoBehaviour
{
    public Canvas canvas;

    int originalSortingOrder;

    void Awake()
    {
        canvas = GetComponent<Canvas>();
        originalSortingOrder = canvas.sortingOrder;
    }

    public void SetSortingOrder(int sortingOrder)
    {
        canvas.sortingOrder = sortingOrder;
    }

    public void ResetOriginalSortingOrder()
    {
        canvas.sortingOrder = originalSortingOrder;
    }
}
