using UnityEngine;

/// <summary>
/// The player's fighter: walks with the joystick, guards, and throws punches that land when the
/// "Oponente" object is within reach. Every punch thrown counts in LevelManager.
/// </summary>
public class playerMovement : MonoBehaviour
{
    public float speed = 2f;
    public float reach = 1.2f;
    public bool bloqueado; //Guardia alta: no se golpea

    Vector2 movimiento;

    void Update()
    {
        transform.position += new Vector3(movimiento.x, 0f, movimiento.y) * speed * Time.deltaTime;
    }

    public void JoystickMove(Vector2 move)
    {
        movimiento = move;
    }

    public void JoystickMoveEnd()
    {
        movimiento = new Vector2(0f, 0f);
    }

    public void bloqueo()
    {
        bloqueado = true;
    }

    public void desbloqueo()
    {
        bloqueado = false;
    }

    public void derecha()
    {
        Golpe();
    }

    public void izquierda()
    {
        Golpe();
    }

    public void ganchoderecha()
    {
        Golpe();
    }

    public void ganchoizquierda()
    {
        Golpe();
    }

    void Golpe()
    {
        if (bloqueado)
            return;

        LevelManager.playerTotalHits++;
        GameObject oponente = GameObject.Find("Oponente");
        if (oponente && Vector3.Distance(transform.position, oponente.transform.position) <= reach)
            LevelManager.playerSuccessfulHits++;
        LevelManager.playerEffectivity = LevelManager.playerSuccessfulHits * 100 / LevelManager.playerTotalHits;
    }
}//fin class
