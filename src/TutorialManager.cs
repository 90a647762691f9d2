/*
 * Runs a scripted tutorial on top of the live board. Show snapshots the current grid and spawned
 * pieces. InitializeTutorial then replaces them with the layout from an inspector-edited
 * TutorialSettings. Each TutorialStep lights the cells to fill, sinks unusable spawn points below
 * the shadow and loops the pointer animation. OnTetrimoReleasedOverGrid advances to the next step
 * or shows the completion graphic, and EndTutorial restores the snapshot, so Show must run first.
 * InspectorGrid's bool array is indexed in the same order as Grid.instance.gridPieces.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

[System.Serializable]
public class InspectorGrid
{
    public int rows;
    public int columns;

    [SerializeField]
    bool [] enabledBools;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Returns the serialized array itself, not a copy.
    /// </summary>
    public bool [] GetEnabledBools()
    {
        return enabledBools;
    }

}

[System.Serializable]
public class TutorialSettings
{
    public Tetrimo [] tetrimoToSpawn;
    public InspectorGrid tutorialGridPiecesConfiguration;
    public TutorialStep [] tutorialSteps;

    public OnCompletedGraphic onCompletedGraphic;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
[System.Serializable]
public class TutorialStep
{
    public Vector2 handStartPosition;
    public Vector2 handEndPosition;

    /// <summary>
    /// Compared by reference with TetrimoSpawner's spawn points, so it must point at one of those
    /// scene objects.
    /// </summary>
    public TetrimoSpawnPoint clickableSpawnPoint;

    public InspectorGrid fillableGridPieces;
    
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

public class TutorialManager : MonoBehaviour {

    public static TutorialManager instance;

    public GameObject displayObjects;

    private TutorialManagerCanvas canvas;

    [HideInInspector]
    public TutorialHand tutorialhand;

    [HideInInspector]
    public TutorialShadow tutorialShadow;

    /// <summary>
    /// Snapshot filled by Show and restored by EndTutorial.
    /// </summary>
    [HideInInspector]
    public GridPieceConfiguration [] latestGridConfiguration;
    /// <summary>
    /// Shallow copy of the spawner's slots; the pieces it holds are deactivated, not destroyed,
    /// during the tutorial so EndTutorial can reactivate them.
    /// </summary>
    public Tetrimo [] latestTetrimoSpawnerConfiguration;

    public bool isShowingTutorial;

    public TutorialSettings [] tutorialsSettings;
    

    [HideInInspector]
    public TutorialSettings currentShownTutorial;

    [HideInInspector]
    public TutorialStep currentShownTutorialStep;

    public int tutorialToShowIndex;
    public int tutorialStepToShowIndex;

    /// <summary>
    /// PlayerPrefs key where 1 marks the tutorial as seen; a missing key reads as 0.
    /// </summary>
    string tutorialCompletedPrefString = "TUTORIALCOMPLETED";

	// Use this for initialization
	void Awake () {
        instance = this;

        // Passing true lets these lookups find inactive children too.
        canvas = GetComponentInChildren<TutorialManagerCanvas>(true);
        tutorialhand = GetComponentInChildren<TutorialHand>(true);
        tutorialShadow = GetComponentInChildren<TutorialShadow>(true);

    }

    


    // Use this for initialization
    void Start () {

	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void Show(int startTutorialIndex , int startTutorialStep)
    {
        CAdMobManager.s_oAdMobManager.hideBanner();
        displayObjects.SetActive(true);
        isShowingTutorial = true;

        // Must be taken before InitializeTutorial overwrites the grid and spawner.
        latestGridConfiguration = Grid.instance.GetCurrentGridConfiguration();
        latestTetrimoSpawnerConfiguration = TetrimoSpawner.instance.GetCurrentSpawnedTetrimos();


        
        currentShownTutorial = InitializeTutorial(startTutorialIndex);
        // Set again because InitializeTutorial resets the step index to 0.
        tutorialStepToShowIndex = startTutorialStep;



        // Lowers the in-game GUI's sorting order for the tutorial; EndTutorial restores the
        // original.
        GUIManager.instance.inGameGUI.SetSortingOrder(0);
        ShowTutorialStep(currentShownTutorial, startTutorialStep);


    }


    /// <summary>
    /// Also used by the canvas to move to the next tutorial. Existing spawner pieces are hidden
    /// before the scripted ones are spawned without the slide-in offset.
    /// </summary>
    public TutorialSettings InitializeTutorial(int index)
    {

        tutorialToShowIndex = index;
        tutorialStepToShowIndex = 0;


        TutorialSettings tutorialToShow = tutorialsSettings[index];
        currentShownTutorial = tutorialToShow;

        


        DeactivateSpawnerTetrimos();
        SetGridConfiguration(tutorialToShow.tutorialGridPiecesConfiguration);
        SpawnTetrimos(tutorialToShow.tetrimoToSpawn);

        

        return tutorialToShow;
    }


    public bool CurrentTutorialShownDoneAllSteps()
    {
        // True once the index reaches the last step; e.g. with 3 steps, indexes 0 and 1 give false
        // and 2 gives true.
        if((currentShownTutorial.tutorialSteps.Length-1) > (tutorialStepToShowIndex))
        {
            return false;
        }
        else
        {
            return true;
        }
       
    }

    
   

    public void ShowTutorialStep(TutorialSettings tutorial, int index)
    {
       TutorialStep step = tutorial.tutorialSteps[index];


        currentShownTutorialStep = step;

        SetIlluminatedGridPieces(step);
        ObscureUnclickableSpawnPoints(step);

        // The hand loop runs on this manager's coroutine runner, while its nested fade and slide
        // coroutines run on the hand.
        StartCoroutine(tutorialhand.MoveAndFade(step.handStartPosition, step.handEndPosition));
    }


    public void SetGridConfiguration(InspectorGrid tutorialGridPiecesEnabled)
    {
        bool[] enabledBools = tutorialGridPiecesEnabled.GetEnabledBools();
        GridPieceConfiguration[] configs = new GridPieceConfiguration[enabledBools.Length];

        for (int i = 0; i < enabledBools.Length; i++)
        {
            // Each cell gets a weighted random piece name for its fill, whether or not the cell is
            // enabled.
            Tetrimo tetrimoThatFills = TetrimoSpawner.instance.GetRandomTetrimos(1)[0];
            configs[i] = new GridPieceConfiguration(",");
            configs[i].ActivationState = enabledBools[i];
            configs[i].TetrimoThatFillsName = tetrimoThatFills.name;
        }

        Grid.instance.SetGridByConfiguration(configs);

    }

    public void SetIlluminatedGridPieces(TutorialStep step)
    {
        bool[] fillablePieces = step.fillableGridPieces.GetEnabledBools();

      

        // Only the first fillablePieces.Length grid pieces are touched; later cells keep their
        // current flags.
        for (int i = 0; i < fillablePieces.Length; i++)
        {
            GridPiece gridPiece = Grid.instance.gridPieces[i];
            if (fillablePieces[i])
            {
                gridPiece.SetIlluminated(true);
                gridPiece.SetTutorialFillable(true);
            }
            else
            {
                gridPiece.SetIlluminated(false);
                gridPiece.SetTutorialFillable(false);
            }
        }

    }

    public void SpawnTetrimos(Tetrimo [] tetrimos)
    {
        TetrimoSpawner.instance.SpawnNewTetrimos(tetrimos,false);
    }

    public void DeactivateSpawnerTetrimos()
    {
        foreach (Tetrimo t in  TetrimoSpawner.instance.spawnedTetrimos)
        {
            if(t != null)
            {
                // Deactivated rather than destroyed so the snapshot taken in Show still points at
                // live objects.
                t.gameObject.SetActive(false);
            }
            
        }

    }
    public void ShowTutorialCompletedCanvas()
    {
        canvas.gameObject.SetActive(true);
    }

    public void EndTutorial()
    {

        Grid.instance.SetGridByConfiguration(latestGridConfiguration);
        // Reset(false) destroys the tutorial pieces. The saved pieces are then reactivated and
        // written back by slot index into both the spawn points and the spawner's array, so the
        // snapshot can't be longer than the spawn point list.
        TetrimoSpawner.instance.Reset(false);

        for (int i = 0; i < latestTetrimoSpawnerConfiguration.Length; i++)
        {
            Tetrimo tetrimoToSpawn = latestTetrimoSpawnerConfiguration[i];
            if (tetrimoToSpawn != null)
            {
                tetrimoToSpawn.gameObject.SetActive(true);
            }

            TetrimoSpawner.instance.tetrimoSpawnPoints[i].assignedTetrimo = tetrimoToSpawn;
            TetrimoSpawner.instance.spawnedTetrimos[i] = tetrimoToSpawn;
        }


        // Undoes the banner hide and sorting change made in Show.
        CAdMobManager.s_oAdMobManager.showBanner();
        GUIManager.instance.inGameGUI.ResetOriginalSortingOrder();
        canvas.ActivateOnCompletedElements(false);


        

        displayObjects.SetActive(false);
        isShowingTutorial = false;

    }



    public void ObscureUnclickableSpawnPoints(TutorialStep tutorialStep)
    {
        foreach (TetrimoSpawnPoint t in TetrimoSpawner.instance.tetrimoSpawnPoints)
        {
            if(t.assignedTetrimo != null)
            {
                if (t != tutorialStep.clickableSpawnPoint)
                {
                    // One below the shadow so the shadow draws over these pieces; e.g. shadow
                    // order 10 gives 9. The clickable point and its piece get their original
                    // orders back, and empty points are left alone.
                    int resultantSortingOrder = tutorialShadow.SortingOrder - 1;

                    t.SortingOrder = resultantSortingOrder;
                    t.assignedTetrimo.SortingOrder = resultantSortingOrder;
                }
                else
                {
                    t.SortingOrder = t.originalSortingOrder;
                    t.assignedTetrimo.SortingOrder = t.assignedTetrimo.originalSortingOrder;

                }
            }
           
        }
    }

    public IEnumerator OnTetrimoReleasedOverGrid()
    {
        // Clears every tutorial-fillable flag before deciding whether to wait one second and show
        // the completion elements, or to show the next step.
        Grid.instance.TurnOffAllTutorialFillablePieces();
        if (TutorialManager.instance.CurrentTutorialShownDoneAllSteps())
        {
            Debug.Log("SHOWN ALL STEPS");

            yield return new WaitForSeconds(1);

            instance.canvas.ActivateOnCompletedElements(true, currentShownTutorial);
        }
        else
        {
            instance.tutorialStepToShowIndex++;
            instance.ShowTutorialStep(instance.currentShownTutorial, instance.tutorialStepToShowIndex);
        }
    }


    public void ShowIfNeverAppeared()
    {
        if (!TutorialCompleted())
        {
            // Marked as seen before showing, so it won't appear again automatically even if the
            // player skips partway.
            SetTutorialAsCompleted();
            Show(0,0);
            
        }
    }

    public void SetTutorialAsCompleted()
    {
        PlayerPrefs.SetInt(tutorialCompletedPrefString,1);
    }

    public bool TutorialCompleted()
    {
        return PlayerPrefs.GetInt(tutorialCompletedPrefString) == 1;
    }





}
