using UnityEngine;

/// <summary>
/// The background music on the "Music" object.
/// </summary>
public class Musicon : MonoBehaviour
{
    public void Enciende()
    {
        AudioSource source = GetComponent<AudioSource>();
        source.enabled = true;
        source.Play();
    }

    public void Apaga()
    {
        AudioSource source = GetComponent<AudioSource>();
        source.Stop();
        source.enabled = false;
    }
}//fin class
