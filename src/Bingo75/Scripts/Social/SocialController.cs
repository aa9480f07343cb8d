/// <summary>
/// Static entry points for social setup, score and level reporting; none of them performs any
/// action.
/// </summary>
public class SocialController
{
    public static void Init()
    {
    }

    public static void SendScore(long score)
    {
    }

    public static void AchieveLevel(int level)
    {
    }
}
