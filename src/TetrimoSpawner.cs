/*
 * Manages the row of pieces the player picks from. It loads the piece prefabs from Resources into
 * a fixed order, draws them by weight, instantiates them at the child spawn points and tracks them
 * in spawnedTetrimos, one slot per spawn point. The spawn routines fill the slots, optionally save
 * the game, and start each piece's return-to-spawn routine in turn. Then they ask Grid whether
 * play can continue and start the game-over sequence if not. The tutorial writes spawnedTetrimos
 * and the spawn points' assignedTetrimo directly, so both must be kept in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TetrimoSpawner : MonoBehaviour
{
    public Tetrimo[] spawnableTetrimos;
    /// <summary>
    /// Parallel to tetrimoSpawnPoints: slot i holds the piece at spawn point i, or null when empty.
    /// </summary>
    public Tetrimo[] spawnedTetrimos;

    public TetrimoSpawnPoint[] tetrimoSpawnPoints;
    public static TetrimoSpawner instance;

    /// <summary>
    /// Multiplied into each new piece's prefab scale when it is placed at a spawn point.
    /// </summary>
    public float scaleFactorOnSpawnPoint;

    private int spawns;

    


    // Use this for initialization
    void Awake()
    {

        instance = this;
        spawnableTetrimos = GetSpawnableTetrimos();
        // The slot array is sized from the child spawn points found here, so those children must
        // exist by Awake.
        tetrimoSpawnPoints = GetComponentsInChildren<TetrimoSpawnPoint>();

        spawnedTetrimos = new Tetrimo[tetrimoSpawnPoints.Length];



    }

   
    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {
      
    }


    public IEnumerator TetrimoSpawnRoutine(bool saveState = false,bool playSpawnSound = true)
    {
        

        // Three pieces are drawn; SpawnNewTetrimos treats any length of three or more as a full
        // refill.
        SpawnNewTetrimos(GetRandomTetrimos(3));

        if (saveState)
        {
            // The state is saved before the spawn animation has run.
            GameStateSerializer.SaveCurrentState(Grid.instance, instance, ScoreHandler.instance);
        }
        yield return StartCoroutine(DOTetrimoSpawnAnimation());

        // Runs only after the animation coroutine completes; GameOver is started with the argument
        // 1.
        if (Grid.instance.IsGameOver())
        {
            StartCoroutine(BramerexGameManager.instance.GameOver(1f));
            Debug.Log("GAME OVER");
        }
        else
        {
            Debug.Log("GAME CAN CONTINUE");
        }



    }


    public IEnumerator TetrimoSpawnOnePieceRoutine(bool saveState = false, bool playSpawnSound = true)
    {

        // Draws one piece, which takes SpawnNewTetrimos's single-piece path: remaining pieces
        // shift toward slot 0 and the new one goes in the last slot.
        SpawnNewTetrimos(GetRandomTetrimos(1));

        if (saveState)
        {
            GameStateSerializer.SaveCurrentState(Grid.instance, instance, ScoreHandler.instance);
        }
        yield return StartCoroutine(DOTetrimoSpawnAnimation());

        if (Grid.instance.IsGameOver())
        {
            StartCoroutine(BramerexGameManager.instance.GameOver(1f));
            Debug.Log("GAME OVER");
        }
        else
        {
            Debug.Log("GAME CAN CONTINUE");
        }



    }



    Tetrimo [] GetSpawnableTetrimos()
    {
        // Requires at least 29 Tetrimo assets under a Resources "Tetrimos" folder. The fixed index
        // table below reorders them, and that order is the order GetWeightedRandom walks the
        // weights in.
        Tetrimo[] unorderedArray = Resources.LoadAll<Tetrimo>("Tetrimos");

        Tetrimo[] orderedArray = new Tetrimo[29];


        orderedArray[0] = unorderedArray[24];
        orderedArray[1] = unorderedArray[18];
        orderedArray[2] = unorderedArray[14];
        orderedArray[3] = unorderedArray[17];
        orderedArray[4] = unorderedArray[2];
        orderedArray[5] = unorderedArray[13];
        orderedArray[6] = unorderedArray[4];
        orderedArray[7] = unorderedArray[8];
        orderedArray[8] = unorderedArray[6];
        orderedArray[9] = unorderedArray[10];
        orderedArray[10] = unorderedArray[16];
        orderedArray[11] = unorderedArray[1];
        orderedArray[12] = unorderedArray[12];
        orderedArray[13] = unorderedArray[11];
        orderedArray[14] = unorderedArray[7];
        orderedArray[15] = unorderedArray[9];
        orderedArray[16] = unorderedArray[0];
        orderedArray[17] = unorderedArray[15];
        orderedArray[18] = unorderedArray[5];
        orderedArray[19] = unorderedArray[19];
        orderedArray[20] = unorderedArray[20];
        orderedArray[21] = unorderedArray[21];
        orderedArray[22] = unorderedArray[22];
        orderedArray[23] = unorderedArray[23];
        orderedArray[24] = unorderedArray[3];
        orderedArray[25] = unorderedArray[25];
        orderedArray[26] = unorderedArray[26];
        orderedArray[27] = unorderedArray[27];
        orderedArray[28] = unorderedArray[28];


        return orderedArray;



    }
    



    /// <summary>
    /// For three or more pieces, spawn point i takes a new instance of tetrimoToSpawn[i], and a
    /// null entry leaves that slot as it was. The array needs an entry for every spawn point.
    /// Lengths 0 and 2 do nothing.
    /// </summary>
    public void SpawnNewTetrimos(Tetrimo [] tetrimoToSpawn , bool willBeAnimated = true)
    {
        if((tetrimoToSpawn.Length >= 3))
        {
            int counter = 0;
            spawns++;



            foreach (TetrimoSpawnPoint t in tetrimoSpawnPoints)
            {
                


                Tetrimo tetrimoInstance = null;

                if (tetrimoToSpawn[counter] != null)
                {
                    tetrimoInstance = Instantiate(tetrimoToSpawn[counter]).GetComponent<Tetrimo>();
                    tetrimoInstance.name = tetrimoToSpawn[counter].name;
                }

                if (tetrimoInstance != null)
                {
                    tetrimoInstance.assignedSpawnPoint = t;
                    tetrimoInstance.transform.position = t.transform.position;

                    if (willBeAnimated)
                    {
                        // Subtracting (-5, 0, z) moves the piece 5 units right and sets its z to
                        // 0; e.g. spawn point (1, 2, 0) gives (6, 2, 0), while originalSpawnPos
                        // still records the spawn point.
                        tetrimoInstance.transform.position -= new Vector3(-5, 0, t.transform.position.z);
                    }

                    tetrimoInstance.originalSpawnPos = t.transform.position;

                    tetrimoInstance.transform.localScale *= scaleFactorOnSpawnPoint;
                    // bigScale is fixed at 1.32 regardless of scaleFactorOnSpawnPoint.
                    tetrimoInstance.bigScale = new Vector3(1.32f, 1.32f, 1.32f);

                    t.assignedTetrimo = tetrimoInstance;
                    spawnedTetrimos[counter] = tetrimoInstance;
                }






                counter++;
            }
        }


        else if (tetrimoToSpawn.Length == 1)
        {


            // Single piece: the instance is created up front and placed only if slot 2 ends up
            // empty.
            Tetrimo tetrimoInstance = null;

            if (tetrimoToSpawn[0] != null)
            {
                tetrimoInstance = Instantiate(tetrimoToSpawn[0]).GetComponent<Tetrimo>();
                tetrimoInstance.name = tetrimoToSpawn[0].name;
            }



            // Compacts the row toward slot 0. Each empty slot below 2 takes the piece from the
            // next slot, whose transform stays put while its spawn point and originalSpawnPos
            // change. E.g. with slot 0 empty and slots 1 and 2 filled, the pieces move to slots 0
            // and 1 and the new one lands in 2.
            for (int i = 0; i < tetrimoSpawnPoints.Length; i++)
            {
                TetrimoSpawnPoint t = tetrimoSpawnPoints[i];
                Tetrimo tetrimoWillSpawn = t.assignedTetrimo;


                if (tetrimoWillSpawn == null)
                {

                    // Index 2 is treated as the last slot.
                    if(i != 2)
                    {
                        t.assignedTetrimo = tetrimoSpawnPoints[i + 1].assignedTetrimo;
                        spawnedTetrimos[i] = tetrimoSpawnPoints[i + 1].assignedTetrimo;

                        tetrimoSpawnPoints[i + 1].assignedTetrimo.assignedSpawnPoint = t;
                        tetrimoSpawnPoints[i + 1].assignedTetrimo.originalSpawnPos = t.transform.position;


                        tetrimoSpawnPoints[i + 1].assignedTetrimo = null;
                    }

                    else
                    {

                        if (tetrimoInstance != null)
                        {
                            tetrimoInstance.assignedSpawnPoint = t;
                            tetrimoInstance.transform.position = t.transform.position;

                            if (willBeAnimated)
                            {
                                tetrimoInstance.transform.position -= new Vector3(-5, 0, t.transform.position.z);
                            }


                            tetrimoInstance.originalSpawnPos = t.transform.position;

                            tetrimoInstance.transform.localScale *= scaleFactorOnSpawnPoint;
                            tetrimoInstance.bigScale = new Vector3(1.32f, 1.32f, 1.32f);

                            t.assignedTetrimo = tetrimoInstance;
                            spawnedTetrimos[2] = tetrimoInstance;
                        }
                    }

                }

            }
        }
    }
    public IEnumerator DOTetrimoSpawnAnimation()
    {
        float waitTime = 0.05f;
        float decreaseFactor = 0.028571429f;
        foreach (Tetrimo t in spawnedTetrimos)
        {
            
            // The wait is reduced before each yield, so the first piece starts after about 0.0214
            // s (0.05 − 0.028571429). The return routines are started without waiting, so they
            // overlap, each with the argument 0.2.
            waitTime -= decreaseFactor;
            
                
             
            yield return new WaitForSeconds(waitTime);
            StartCoroutine(t.DOOnReturnToSpawnPointRoutine(0.2f));
        }

    }


    /// <summary>
    /// Returns prefab references, not instances; duplicates are possible since each draw is
    /// independent.
    /// </summary>
    public Tetrimo [] GetRandomTetrimos(int lenght)
    {
        Tetrimo[] tetrimosReturnArray = new Tetrimo[lenght];

        int totalWeight = 0;

        for (int i = 0; i < spawnableTetrimos.Length; i++)
        {
            totalWeight += spawnableTetrimos[i].weight;
        }

        Debug.Log(totalWeight + @"//-----------------------");

        for (int i = 0; i < tetrimosReturnArray.Length; i++)
        {


            int index = GetWeightedRandom();

            tetrimosReturnArray[i] = spawnableTetrimos[index];


        }








        return tetrimosReturnArray;
    }


    int GetWeightedRandom()
    {

        // Draws 0–107 and walks the weights in array order, subtracting as it goes. E.g. with
        // weights 10, 20, … a draw of 25 skips index 0 (25 − 10 = 15) and returns index 1 since 15
        // < 20. A draw past the sum of all weights falls back to a uniform pick.
        int value = Random.Range(0, 108);

        for (int i = 0; i < spawnableTetrimos.Length; i++)
        {
            if (value < spawnableTetrimos[i].weight)
            {
                return i;
            }
            value -= spawnableTetrimos[i].weight;
        }



        return Random.Range(0, spawnableTetrimos.Length);


    } 



    public bool HasToSpawnNewTetrimos()
    {
        // A single empty slot is enough to return true.
        for (int i = 0; i < spawnedTetrimos.Length; i++)
        {
            if(spawnedTetrimos[i] == null)
            {
                return true;
            }
        }

        return false;
    }


    public Tetrimo [] GetCurrentSpawnedTetrimos()
    {
        // Array.Clone is shallow: the copy is a new array holding the same Tetrimo objects, so
        // changes to the pieces show through both.
        return (Tetrimo [])(spawnedTetrimos.Clone());
    }
        

    /// <summary>
    /// Rebuilds the slots from piece names loaded under Resources "Tetrimos"; a name with no asset
    /// loads null and that slot is skipped. Coroutines on the spawner are stopped, and the new
    /// pieces appear at their spawn points without the slide-in offset.
    /// </summary>
    public void SetSpawnedTetrimosByConfiguration(string [] config)
    {
        Tetrimo [] tetrimosInConfiguration = new Tetrimo[config.Length];

        foreach (Tetrimo t in spawnedTetrimos)
        {
            StopAllCoroutines();
            if (t != null)
            {
                DestroyImmediate(t.gameObject);
            }
            
        }

        for (int i = 0; i < tetrimosInConfiguration.Length; i++)
        {
            tetrimosInConfiguration[i] = Resources.Load<Tetrimo>("Tetrimos/"+config[i]);
        }

        SpawnNewTetrimos(tetrimosInConfiguration,false);




    }


    /// <summary>
    /// Destroys the current pieces but leaves their references in spawnedTetrimos and the spawn
    /// points; Unity's overloaded == makes those destroyed objects compare equal to null. With
    /// spawnNewTetrimos, a fresh set of three is spawned without saving.
    /// </summary>
    public void Reset(bool spawnNewTetrimos = true)
    {
        spawns = 0;
        foreach (Tetrimo t in spawnedTetrimos)
        {
            if(t != null)
            {
                DestroyImmediate(t.gameObject); 
            }       

        }

        if (spawnNewTetrimos)
        {
            StartCoroutine(TetrimoSpawnRoutine(false, false));
        }
       
    }




    



    



}
