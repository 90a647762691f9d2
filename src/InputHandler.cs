/*
 * Turns touch input into dragging and dropping of tetrimos. A began touch picks the tetrimo under
 * the finger and, if no finger owns a drag yet, claims it through touch_Id. Moves by that finger
 * drag the piece, and its end or cancel releases it. Release either places the piece and then runs
 * clearing, the game-over check, saving and respawning, or sends the piece back to its spawn
 * point.
 */
using UnityEngine;

public class InputHandler : MonoBehaviour
{
    /// <summary>
    /// Finger that owns the current drag, or -1 when none; being static, it is shared by every
    /// instance.
    /// </summary>
    public static int touch_Id = -1;

    private bool isDragging = false;
    private Tetrimo tetrimoToMove;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Debug.Log("UNITY_ANDROID || UNITY_IOS");

        int numberOfTouches = Input.touchCount;
        if (numberOfTouches > 0)
        {
            for (int x = 0; x < numberOfTouches; x++)
            {
                Touch t = Input.GetTouch(x);
                switch (t.phase)
                {
                    case TouchPhase.Began:
                        // Runs for every new touch; OnMouseButtonDown ignores it while a drag is
                        // already active.
                        OnMouseButtonDown(t.position);
                        if (touch_Id == -1)
                        {
                            if (tetrimoToMove != null)
                            {
                                touch_Id = t.fingerId;
                                if (isDragging)
                                {
                                    OnDrag();
                                }
                            }
                        }
                        break;
                    case TouchPhase.Moved:

                        if (touch_Id != -1)
                        {
                            if (t.fingerId == touch_Id && isDragging)
                            {
                                OnDrag();
                            }
                        }

                        break;
                    // Cancel and end are handled alike: only the owning finger releases the piece
                    // and frees touch_Id.
                    case TouchPhase.Canceled:

                        if (touch_Id != -1)
                        {
                            if (t.fingerId == touch_Id)
                            {
                                OnMouseButtonUp();
                                touch_Id = -1;
                            }
                        }

                        break;
                    case TouchPhase.Ended:
                        if (touch_Id != -1)
                        {
                            if (t.fingerId == touch_Id)
                            {
                                OnMouseButtonUp();
                                touch_Id = -1;
                            }
                        }

                        break;
                }
            }
        }
    }

    public void OnDrag()
    {
        tetrimoToMove.OnDrag();
        tetrimoToMove.showShaders();
    }

    public void OnMouseButtonUp()
    {
        // A release with nothing being dragged skips straight to the reset below.
        if (isDragging)
        {
            if(tetrimoToMove.CanBeReleasedOverGrid())
            {
                if (TutorialManager.instance.isShowingTutorial)
                    StartCoroutine(TutorialManager.instance.OnTetrimoReleasedOverGrid());

                // Placing comes before clearing so completed rows and columns include the new
                // piece, and clearing comes before the game-over test so freed cells count.
                tetrimoToMove.PlaceOverGrid();
                Grid.instance.CleanCompletedRowsAndColumns();


                // Game over is only declared when no new tetrimos are due and no tutorial is
                // showing; the game-over coroutine is started with 0.5f.
                if (Grid.instance.IsGameOver() && !TetrimoSpawner.instance.HasToSpawnNewTetrimos() && !TutorialManager.instance.isShowingTutorial)
                {
                    StartCoroutine(BramerexGameManager.instance.GameOver(0.5f));
                    Debug.Log("GAME OVER");
                }
                else
                {
                    Debug.Log("GAME CAN CONTINUE");
                }

                // Saving follows placement and clearing so the stored grid includes this move;
                // moves made during the tutorial are never saved.
                if(!TutorialManager.instance.isShowingTutorial)
                    GameStateSerializer.SaveCurrentState(Grid.instance, TetrimoSpawner.instance, ScoreHandler.instance);

                if(!TutorialManager.instance.isShowingTutorial)
                {
                    if(TetrimoSpawner.instance.HasToSpawnNewTetrimos())
                    {
                        StartCoroutine(TetrimoSpawner.instance.TetrimoSpawnOnePieceRoutine(true,true));
                    }
                }
            }
            else
            {
                // Invalid drop: the failure sound plays, dragging stops and the piece is sent back
                // to its spawn point.
                SoundsManager.instance.PlayMoveFailed();
                tetrimoToMove.StopDrag();
                tetrimoToMove.ReturnToSpawnPoint(0.1f);
            }
        }
       


        // This reset runs on every release, valid or not, and the grid shaders are refreshed.
        isDragging = false;
        Grid.instance.refreshShaders();
    }

    public void OnMouseButtonDown(Vector3 touchPos)
    {
        if (!isDragging)
        {
            if (BramerexGameManager.instance.gameState != BramerexGameManager.GameState.gameover )
            {
                // A miss stores null here, which then keeps the began-touch branch from claiming
                // touch_Id.
                tetrimoToMove = GetClickedTetrimo(touchPos);

                if (tetrimoToMove != null)
                {
                    
                    if(TutorialManager.instance.isShowingTutorial)
                    {
                        // During the tutorial only the tetrimo at the current step's clickable
                        // spawn point can be picked; picking it hides the tutorial hand.
                        if(tetrimoToMove.assignedSpawnPoint != TutorialManager.instance.currentShownTutorialStep.clickableSpawnPoint)
                        {
                            isDragging = false;
                            return;
                        }
                        else
                        {
                            TutorialManager.instance.tutorialhand.StopMoveAndHide();
                        }
                    }

                    isDragging = true;
                }
                else
                {
                    isDragging = false;
                }

            }

        }
    }

    public Tetrimo GetClickedTetrimo(Vector3 touchPos)
    {
        Tetrimo tetrimoSelected = null;


        Vector3 pos = touchPos;
        // A z of 10 sets the depth from the camera at which the screen point is projected into the
        // world.
        pos.z = 10f;
        pos = Camera.main.ScreenToWorldPoint(pos);

        // A zero-direction 2D raycast acts as a point test for the collider under the touch.
        var hit = Physics2D.Raycast(pos, Vector2.zero);

        if (hit)
        {
            // A collider inside a tetrimo wins; otherwise a hit spawn point yields its assigned
            // tetrimo, which may itself be null.
            var tetrimoHit = hit.transform.GetComponentInParent<Tetrimo>();
            var spawnPointHit = hit.transform.GetComponent<TetrimoSpawnPoint>();

            if (tetrimoHit != null)
            {
                tetrimoSelected = tetrimoHit;
            }
            else if (spawnPointHit != null)
            {
                tetrimoSelected = spawnPointHit.assignedTetrimo;
                Debug.Log("Spawn point hit");
            }
        }

        return tetrimoSelected;

    }

   
}
