using Think.Data.Models;

/// <summary>
/// How hard a move is from where it starts. The tens digit of a position is its line (goalkeeper 0,
/// defence 1, midfield 2, attack 3): a shot gets harder the further back it is taken (1 to 4), a
/// pass the more lines it crosses forward (1 to 3).
/// </summary>
public class PlayerAttributeRules
{
    public static int DifficultyInt(Position from, Position? to = null)
    {
        int fromLine = (int)from / 10;
        if (to == null)
        {
            return 4 - fromLine;
        }
        return System.Math.Max(1, (int)to.Value / 10 - fromLine);
    }
}
