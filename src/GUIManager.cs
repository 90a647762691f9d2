/*
 * Exposes the scene's InGameGUI through a static instance set in Awake.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour
{
    public static GUIManager instance;

    public InGameGUI inGameGUI;

    void Awake()
    {
        instance = this;
    }
}
