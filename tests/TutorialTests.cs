/*
 * Runs the first-start tutorial with GameTests' helpers, starting without TUTORIALCOMPLETED. One
 * test follows a tutorial's steps until its completed elements appear, and the others move through
 * the tutorials with Next or end early with Skip. AssertEndedWith holds what ending must restore:
 * banner shown, in-game canvas back at sorting order 100, an empty grid, and the tetrimos that
 * waited before the tutorial, all active.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTests;

public class TutorialTests
{
    static TutorialManager Tutorial { get { return TutorialManager.instance; } }

    static string[] Names(Tetrimo[] tetrimos) { return tetrimos.Select(t => t.name).ToArray(); }

    static void AssertEndedWith(string[] waiting)
    {
        Assert.False(Tutorial.isShowingTutorial);
        Assert.False(Tutorial.displayObjects.activeSelf);
        Assert.True(CAdMobManager.s_oAdMobManager.bannerShown);
        Assert.Equal(100, GUIManager.instance.inGameGUI.canvas.sortingOrder);
        Assert.DoesNotContain(Grid.instance.gridPieces, p => p.isFilled);
        Assert.Equal(waiting, Names(TetrimoSpawner.instance.spawnedTetrimos));
        Assert.All(TetrimoSpawner.instance.spawnedTetrimos, t => Assert.True(t.gameObject.activeInHierarchy));
    }

    [Fact]
    public void TheFirstStartShowsTheTutorialWhoseStepsLeadToTheCompletedElements()
    {
        Start(tutorialCompleted: false);
        Assert.True(Tutorial.isShowingTutorial);
        Assert.False(CAdMobManager.s_oAdMobManager.bannerShown);
        Assert.Equal(0, GUIManager.instance.inGameGUI.canvas.sortingOrder);
        Assert.Equal(new[] { "I3h", "I2h", "Dot" }, Names(TetrimoSpawner.instance.spawnedTetrimos));
        // The first tutorial offers I3h, I2h and Dot and marks cells 54 to 56 (row 5, columns 4 to
        // 6) as fillable.
        Assert.Equal(new[] { 54, 55, 56 }, Enumerable.Range(0, 100).Where(i => Grid.instance.gridPieces[i].isTutorialFillable));
        Vector3 hand = Tutorial.tutorialhand.transform.position;
        Host.Run("wait 0.3");
        Assert.NotEqual(hand, Tutorial.tutorialhand.transform.position);

        // At this step the second tetrimo does not follow the touch and stays on its spawn point.
        Drag(Spawn(1), Cell(8, 0), release: false);
        Assert.Equal(TetrimoSpawner.instance.tetrimoSpawnPoints[1].transform.position, TetrimoSpawner.instance.spawnedTetrimos[1].transform.position);
        Host.Run("touch ended " + Cell(8, 0));

        // Dropping the I3h on row 4 misses the marked cells, so the move fails, the tetrimo goes
        // back and the step stays 0.
        Assert.Contains("sound: move failed", Drag(Spawn(0), Cell(4, 5)));
        Host.Run("wait 0.5");
        Assert.Equal(TetrimoSpawner.instance.tetrimoSpawnPoints[0].transform.position, TetrimoSpawner.instance.spawnedTetrimos[0].transform.position);
        Assert.Equal(0, Tutorial.tutorialStepToShowIndex);

        // Dropped over (5, 5), the I3h covers cells 54 to 56 and the tutorial moves to its second
        // step.
        Drag(Spawn(0), Cell(5, 5));
        Assert.False(Piece(5, 0).isFilled);
        Assert.Equal(1, Tutorial.tutorialStepToShowIndex);
        // The x of 96 lies midway between columns 0 and 1 (63 and 129) on row 8.
        Drag(Spawn(1), "96 " + Cell(8, 0).Split(' ')[1]);
        Host.Run("wait 1.1");
        Assert.True(Tutorial.tutorialsSettings[0].onCompletedGraphic.gameObject.activeInHierarchy);
        Assert.Contains("completed! button next", Host.Screen());
    }

    [Fact]
    public void NextGoesToTheNextTutorialAndAtTheLastEndsIt()
    {
        Start(tutorialCompleted: false);
        // These are the waiting names from before the tutorial, which ending it must restore.
        string[] waiting = Names(Tutorial.latestTetrimoSpawnerConfiguration);
        TutorialManagerCanvas canvas = Tutorial.GetComponentInChildren<TutorialManagerCanvas>();
        canvas.OnNextStepButtonClick();
        Assert.Equal(1, Tutorial.tutorialToShowIndex);
        Assert.Equal(new[] { "Dot", "I2h", "I3v" }, Names(TetrimoSpawner.instance.spawnedTetrimos));
        // The second tutorial has a filled (0, 3) and an empty, fillable (2, 3).
        Assert.True(Piece(0, 3).isFilled && !Piece(2, 3).isFilled && Piece(2, 3).isTutorialFillable);
        // Next on the last tutorial ends it.
        canvas.OnNextStepButtonClick();
        AssertEndedWith(waiting);
    }

    [Fact]
    public void SkipEndsTheTutorialWhichNeverShowsAgain()
    {
        Start(tutorialCompleted: false);
        string[] waiting = Names(Tutorial.latestTetrimoSpawnerConfiguration);
        Host.Run("button skip");
        AssertEndedWith(waiting);
        // Starting again with the saved prefs, and without setting TUTORIALCOMPLETED, shows no
        // tutorial, so skipping stored its completion.
        Start(tutorialCompleted: false, keepPrefs: true);
        Assert.False(Tutorial.isShowingTutorial);
    }
}
