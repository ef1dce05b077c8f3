/*
 * Every frame, writes the translation of wordToTrad into this object's Text, so a key or language
 * change shows on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Trad : MonoBehaviour
{
    public GameObject traductorManager;
    public string wordToTrad;

    void Update()
    {
        traductorManager.GetComponent<Traductor>().Trad(wordToTrad, gameObject.GetComponent<Text>());
    }
}
