/*
 * Checks the generator scene through click and button commands. Clicked grid cells toggle on and
 * off, and the generate button builds a single centred tetrimo from them or nothing when none is
 * marked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GeneratorTests
{
    /// <summary>
    /// Gives the screen point of generator cell (r, c), with cells 50 pixels apart, so Cell(1, 1)
    /// is "185 815".
    /// </summary>
    static string Cell(int r, int c) { return (135 + 50 * c) + " " + (865 - 50 * r); }

    [Fact]
    public void GenerateBuildsACentredTetrimoOfTheClickedCellsAtTheGenerationSpot()
    {
        Host.Start(new[] { "generator" });
        Host.Run("click " + Cell(0, 0));
        Host.Run("click " + Cell(1, 0));
        // The three clicks mark (0, 0), (1, 0) and (1, 1), an L of three cells.
        Host.Run("click " + Cell(1, 1));
        Host.Run("button generate");
        Tetrimo t = Assert.Single(Object.FindObjectsOfType<Tetrimo>());
        Assert.Equal(new Vector3(0, -8), t.transform.position);
        Vector2[] pieces = t.tetrimoPieces.Select(p => (Vector2)p.transform.localPosition).ToArray();
        // The piece positions sum to zero, so the tetrimo is centred on its own origin.
        Assert.Equal(0, pieces.Sum(p => p.x), 3);
        Assert.Equal(0, pieces.Sum(p => p.y), 3);
        Assert.Equal(new[] { (0, 1), (0, 0), (1, 0) }, pieces.Select(p => ((int)System.Math.Round(p.x - pieces[1].x), (int)System.Math.Round(p.y - pieces[1].y))));
        BoxCollider2D box = t.GetComponent<BoxCollider2D>();
        Assert.Equal(new Vector2(2, 2), box.size);
        // Once centred, the pieces' x values are -1/3, -1/3 and 2/3, and y likewise. The collider
        // offset is the middle of that span, 1/6.
        Assert.Equal(1 / 6f, box.offset.x, 3);
        Assert.Equal(1 / 6f, box.offset.y, 3);
    }

    [Fact]
    public void ASecondClickTakesACellOutAndGenerateWithNoCellMakesNothing()
    {
        Host.Start(new[] { "generator" });
        Host.Run("click " + Cell(4, 4));
        // A second click on cell (4, 4), grid piece 44, takes it back out.
        Host.Run("click " + Cell(4, 4));
        Assert.False(Grid.instance.gridPieces[44].isFilled);
        Host.Run("button generate");
        Assert.Empty(Object.FindObjectsOfType<Tetrimo>());
    }
}
