using UnityEngine;

/// <summary>
/// Sends scores to the game's leaderboard, on the "SocialController" object.
/// </summary>
public class GPController : MonoBehaviour
{
    public string leaderboard; //Id del marcador, puesto en la escena

    public void SubirPuntuacion(int puntos)
    {
        Social.ReportScore(puntos, leaderboard, success =>
        {
            Debug.Log(success ? "Score " + puntos + " sent to " + leaderboard : "Score " + puntos + " not sent");
        });
    }
}//fin class
