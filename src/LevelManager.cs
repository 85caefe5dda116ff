/// <summary>
/// The outcome of the last fight, read by the results screen. Effectivity is in whole percent.
/// </summary>
public static class LevelManager
{
    public static string winner; //"Player" cuando gana el jugador
    public static bool isKnockOut;

    public static int playerTotalHits;
    public static int playerSuccessfulHits;
    public static int playerEffectivity;

    public static int enemyTotalHits;
    public static int enemySuccessfulHits;
    public static int enemyEffectivity;
}
