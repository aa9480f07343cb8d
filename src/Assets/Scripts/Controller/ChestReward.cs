/// <summary>
/// Reward bundle whose four counts start at zero and whose item starts at -1.
/// </summary>
public class ChestReward
{
    public int coins = 0;
    public int tickets = 0;
    public int energy = 0;
    public int keys = 0;
    public int item = -1;
}
