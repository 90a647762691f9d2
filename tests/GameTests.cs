/*
 * Plays the game through Host's text commands and checks the singletons behind the screen: line
 * clearing and scoring, failed drops, game over, spawning by weight, saving and resuming, and
 * centring the grid. Start points PlayerPrefs at one file in the temporary folder, usually empties
 * it, and starts Host with seed 7. Board then replaces the grid and the waiting tetrimos directly,
 * so each test sets up its own position before dragging. Cell and Spawn turn indexes into the
 * screen points that touch commands take, and Drag chains the began, moved and ended commands.
 * Parallel runs are off because every test shares the static instances and the prefs file.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// keepPrefs keeps the save from the previous Start so a restart can resume it.
    /// tutorialCompleted stores TUTORIALCOMPLETED as 1, and TutorialTests pass false to get the
    /// tutorial.
    /// </summary>
    internal static void Start(bool tutorialCompleted = true, bool keepPrefs = false)
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "program-tests-playerprefs.txt");
        if (!keepPrefs)
            PlayerPrefs.DeleteAll();
        if (tutorialCompleted)
            PlayerPrefs.SetInt("TUTORIALCOMPLETED", 1);
        Host.Start(new[] { "--seed", "7" });
    }

    /// <summary>
    /// Gives the screen point of grid cell (r, c) as "x y". Columns step 66 to the right and rows
    /// 66 downwards, so Cell(9, 1) is "129 493".
    /// </summary>
    internal static string Cell(int r, int c) { return (63 + 66 * c) + " " + (1087 - 66 * r); }
    /// <summary>
    /// Spawn(0) is "135 340" and Spawn(2) is "585 340", three points 225 apart on one line.
    /// </summary>
    internal static string Spawn(int i) { return (135 + 225 * i) + " 340"; }
    /// <summary>
    /// Row-major, like Host's grid rows: Piece(9, 1) is grid piece 91.
    /// </summary>
    internal static GridPiece Piece(int r, int c) { return Grid.instance.gridPieces[r * 10 + c]; }

    /// <summary>
    /// With release false the touch stays down and the screen after the move is returned. The test
    /// can then inspect the drag and send "touch ended" itself.
    /// </summary>
    internal static string Drag(string from, string to, bool release = true)
    {
        Host.Run("touch began " + from);
        string screen = Host.Run("touch moved " + to);
        return release ? Host.Run("touch ended " + to) : screen;
    }

    internal static void Board(Func<int, int, bool> filled, params string[] waiting)
    {
        // Index i maps to row i / 10 and column i % 10, so 93 is (9, 3). Filled cells get "1,Dot"
        // and empty ones ",", the forms GridPieceConfiguration parses.
        Grid.instance.SetGridByConfiguration(Enumerable.Range(0, 100).Select(i => new GridPieceConfiguration(filled(i / 10, i % 10) ? "1,Dot" : ",")).ToArray());
        TetrimoSpawner.instance.SetSpawnedTetrimosByConfiguration(waiting);
    }

    /// <summary>
    /// Returns the names by spawn point, with null for a point that has no tetrimo.
    /// </summary>
    static string[] Waiting() { return TetrimoSpawner.instance.tetrimoSpawnPoints.Select(p => p.assignedTetrimo == null ? null : p.assignedTetrimo.name).ToArray(); }

    [Fact]
    public void StartSpawnsThreeTetrimosOnTheSpawnPointsAndPlaysMusic()
    {
        Start();
        Assert.True(BackgroundMusic.instance.audio.isPlaying);
        foreach (TetrimoSpawnPoint p in TetrimoSpawner.instance.tetrimoSpawnPoints)
        {
            Assert.NotNull(Resources.Load<Tetrimo>("Tetrimos/" + p.assignedTetrimo.name));
            Assert.Equal(p.transform.position, p.assignedTetrimo.transform.position);
        }
        // The saved list is the waiting names joined by ';'.
        Assert.Equal(string.Join(";", Waiting()), PlayerPrefs.GetString("SAVEDTETRIMOS"));
    }

    [Fact]
    public void DragShowsShadowAndHighlightThenPlacingClearsTheRowScoresShiftsRefillsAndSaves()
    {
        Start();
        // Row 9 is filled from column 3 on, which leaves columns 0 to 2 for the I3h dragged over
        // (9, 1).
        Board((r, c) => r == 9 && c > 2, "I3h", "Dot", "I2v");
        Drag(Spawn(0), Cell(9, 1), release: false);
        // While dragged the tetrimo is at scale 1.32. At rest it is 0.6, as the failed-drop test
        // checks.
        Assert.Equal(1.32f, TetrimoSpawner.instance.spawnedTetrimos[0].transform.localScale.x, 3);
        Assert.True(Piece(9, 0).blockShader.enabled && Piece(9, 2).blockShader.enabled && !Piece(8, 0).blockShader.enabled);
        // Before release, the filled cells of the row that the drop would complete already carry
        // the light sprite.
        Assert.Same(Resources.Load<Sprite>("fangkuai1_light"), Piece(9, 5).graphicWhenFilled.sprite);

        Host.Run("touch ended " + Cell(9, 1));
        Assert.DoesNotContain(Grid.instance.gridPieces, p => p.isFilled || p.blockShader.enabled);
        // The expected score is written as 3 + 10: the three cells placed plus ten for the one
        // cleared row. The crossing test writes 1 + 20 the same way.
        Assert.Equal(3 + 10, ScoreHandler.instance.score);
        // The two remaining tetrimos move up one spawn point, and the third point is refilled.
        Assert.Equal(new[] { "Dot", "I2v" }, Waiting().Take(2));
        Assert.NotNull(Waiting()[2]);
        Assert.Equal(13, PlayerPrefs.GetInt("SAVEDSCORE"));
        Assert.Equal(string.Join(";", Waiting()), PlayerPrefs.GetString("SAVEDTETRIMOS"));
    }

    [Fact]
    public void ACrossingRowAndColumnAreClearedTogether()
    {
        Start();
        // Row 0 and column 0 are filled except their shared cell (0, 0), 18 cells in all, so one
        // Dot there completes both lines at once.
        Board((r, c) => (r == 0 || c == 0) && r + c > 0, "Dot", "Dot", "Dot");
        Drag(Spawn(1), Cell(0, 0));
        Assert.DoesNotContain(Grid.instance.gridPieces, p => p.isFilled);
        Assert.Equal(1 + 20, ScoreHandler.instance.score);
    }

    [Fact]
    public void ADropOverAFilledCellFailsAndTheTetrimoGoesBack()
    {
        Start();
        Board((r, c) => r == 5 && c == 5, "I2h", "Dot", "Dot");
        // This grid snapshot is compared again after the tetrimo has gone back.
        string before = string.Join(";", Grid.instance.GetCurrentGridConfiguration().Select(c => c.ToString()));
        Assert.Contains("sound: move failed", Drag(Spawn(1), Cell(5, 5)));
        // Half a second lets the tetrimo travel back to its spawn point and shrink to 0.6.
        Host.Run("wait 0.5");
        Tetrimo dot = TetrimoSpawner.instance.spawnedTetrimos[1];
        Assert.Equal(TetrimoSpawner.instance.tetrimoSpawnPoints[1].transform.position, dot.transform.position);
        Assert.Equal(0.6f, dot.transform.localScale.x, 3);
        Assert.Equal(before, string.Join(";", Grid.instance.GetCurrentGridConfiguration().Select(c => c.ToString())));
    }

    [Fact]
    public void IsGameOverOnlyWhenNoWaitingTetrimoFits()
    {
        Start();
        // Only (0, 0) is empty, so the result turns on the waiting tetrimos: with a Dot among them
        // the game goes on, and with O2 in its place it is over.
        Board((r, c) => r + c > 0, "I2h", "I2v", "Dot");
        Assert.False(Grid.instance.IsGameOver());
        Board((r, c) => r + c > 0, "I2h", "I2v", "O2");
        Assert.True(Grid.instance.IsGameOver());
    }

    [Fact]
    public void WhenNothingFitsTheGameEndsIgnoresTouchesAndDropsTheSave()
    {
        Start();
        Board((r, c) => true, "Dot", "Dot", "Dot");
        // Reset spawns new waiting tetrimos onto the full board, and two seconds of frames let the
        // game find that none fits.
        TetrimoSpawner.instance.Reset();
        Host.Run("wait 2");
        Assert.Equal(BramerexGameManager.GameState.gameover, BramerexGameManager.instance.gameState);
        Assert.False(PlayerPrefs.HasKey("SAVEDGRID"));
        // After game over the touch is ignored, so the tetrimo stays on its spawn point.
        Drag(Spawn(0), Cell(0, 0), release: false);
        Assert.Equal(TetrimoSpawner.instance.tetrimoSpawnPoints[0].transform.position, TetrimoSpawner.instance.spawnedTetrimos[0].transform.position);
    }

    [Fact]
    public void ResetDestroysTheWaitingTetrimosAndSpawnsByWeight()
    {
        Start();
        Tetrimo[] old = TetrimoSpawner.instance.GetCurrentSpawnedTetrimos();
        // The spawnable weights sum to 108, and giving all of it to O3 and 0 to the rest makes
        // every draw O3.
        Assert.Equal(108, TetrimoSpawner.instance.spawnableTetrimos.Sum(t => t.weight));
        foreach (Tetrimo t in TetrimoSpawner.instance.spawnableTetrimos)
            t.weight = t.name == "O3" ? 108 : 0;
        TetrimoSpawner.instance.Reset();
        // Reset destroyed the old tetrimos, which is why they compare equal to null.
        Assert.All(old, t => Assert.True(t == null));
        Assert.Equal(new[] { "O3", "O3", "O3" }, Waiting());
    }

    [Fact]
    public void ASecondStartResumesTheSavedGame()
    {
        Start();
        Board((r, c) => false, "Dot", "I2h", "I3v");
        // Placing a Dot at (4, 4) scores 1. The second Start keeps the prefs and must bring back
        // the same grid, waiting tetrimos and score.
        Drag(Spawn(0), Cell(4, 4));
        string[] waiting = Waiting();
        Start(keepPrefs: true);
        Assert.True(Piece(4, 4).isFilled);
        Assert.Equal(1, Grid.instance.gridPieces.Count(p => p.isFilled));
        Assert.Equal(waiting, Waiting());
        Assert.Equal(1, ScoreHandler.instance.score);
    }

    [Fact]
    public void MoveToCenterPutsTheCentreOfTheGridWhereTheContainerStood()
    {
        Start();
        Transform container = Grid.instance.GetComponentInChildren<GridPiecesContainer>().transform;
        // After MoveToCenter, the mean of all 100 piece positions must equal the container's world
        // position from before the call.
        container.localPosition = new Vector3(2, 1);
        Vector3 stood = container.position;
        container.GetComponent<GridPiecesContainer>().MoveToCenter();
        Vector3 centre = Grid.instance.gridPieces.Aggregate(Vector3.zero, (sum, p) => sum + p.transform.position) / 100;
        Assert.Equal(stood.x, centre.x, 3);
        Assert.Equal(stood.y, centre.y, 3);
    }
}
