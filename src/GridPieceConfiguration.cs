// A grid piece's saved form: "1,NAME" when filled by the tetrimo NAME, "," when empty.
public class GridPieceConfiguration
{
    public bool ActivationState;
    public string TetrimoThatFillsName;

    public GridPieceConfiguration(string config)
    {
        string[] parts = config.Split(',');
        ActivationState = parts[0] == "1";
        TetrimoThatFillsName = parts[1];
    }

    public override string ToString()
    {
        return (ActivationState ? "1" : "") + "," + TetrimoThatFillsName;
    }
}
