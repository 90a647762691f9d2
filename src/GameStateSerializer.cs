/*
 * Saves and restores a game in PlayerPrefs under three keys. The grid is stored as piece
 * configurations joined by ';', the spawned tetrimos as names joined by ';', and the score as an
 * integer.
 */
using UnityEngine;
using System.Linq;

public static class GameStateSerializer
{
    const string gridPrefString = "SAVEDGRID";
    const string tetrimosPrefString = "SAVEDTETRIMOS";
    const string scorePrefString = "SAVEDSCORE";

    public static void SaveCurrentState(Grid grid, TetrimoSpawner spawner, ScoreHandler scoreHandler)
    {
        PlayerPrefs.SetString(gridPrefString, string.Join(";", grid.GetCurrentGridConfiguration().Select(c => c.ToString())));
        // An empty string stands for an empty slot, so slot positions survive: slots [I3h, null,
        // Dot] save as "I3h;;Dot".
        PlayerPrefs.SetString(tetrimosPrefString, string.Join(";", spawner.GetCurrentSpawnedTetrimos().Select(t => t == null ? "" : t.name)));
        PlayerPrefs.SetInt(scorePrefString, scoreHandler.score);
    }

    public static bool LoadSavedState(Grid grid, TetrimoSpawner spawner, ScoreHandler scoreHandler)
    {
        // Only the grid key is checked, and its presence stands for a whole save.
        if (!PlayerPrefs.HasKey(gridPrefString))
            return false;

        grid.SetGridByConfiguration(PlayerPrefs.GetString(gridPrefString).Split(';').Select(c => new GridPieceConfiguration(c)).ToArray());
        spawner.SetSpawnedTetrimosByConfiguration(PlayerPrefs.GetString(tetrimosPrefString).Split(';'));
        scoreHandler.score = PlayerPrefs.GetInt(scorePrefString);
        return true;
    }

    public static void DeleteSavedState()
    {
        PlayerPrefs.DeleteKey(gridPrefString);
        PlayerPrefs.DeleteKey(tetrimosPrefString);
        PlayerPrefs.DeleteKey(scorePrefString);
    }
}
