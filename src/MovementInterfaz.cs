/*
 * Passes each movement, block and punch call from the on-screen controls to the assigned
 * playerMovement, which does the actual work.
 */
using UnityEngine;

public class MovementInterfaz : MonoBehaviour
{
    /// <summary>
    /// Must be set in the Inspector; every method here calls through it.
    /// </summary>
    public playerMovement pm;
    // Use this for initialization
    void Start()
    {
  
    }

    // Update is called once per frame
    void Update()
    {

    }
    

    public void JoystickMoveEnd()
    {

        pm.JoystickMoveEnd();
    }
   
    public void JoystickMove(Vector2 move)
    {
        pm.JoystickMove(move);
    }
 
   
    
    public void bloqueo()
    {
        pm.bloqueo();
    }

    public void desbloqueo()
    {
        pm.desbloqueo();
    }
     public void derecha()
    {
        pm.derecha();
    }

    public void izquierda()
    {
        pm.izquierda();
    }

    public void ganchoderecha()
    {
        pm.ganchoderecha();
    }

    public void ganchoizquierda()
    {
        pm.ganchoizquierda();
    }


}//fin class
