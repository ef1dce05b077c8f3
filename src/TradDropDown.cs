/*
 * Every frame, writes the translation of wordToTrad into the dropdown option at optionIndex. It
 * then refreshes the caption so a translated selected option shows at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class TradDropDown : MonoBehaviour
{
    public GameObject traductorManager;
    public int optionIndex;
    public string wordToTrad;
    void Update()
    {
        traductorManager.GetComponent<Traductor>().TradDropDown(wordToTrad, gameObject.GetComponent<Dropdown>().options[optionIndex]);
        gameObject.GetComponent<Dropdown>().RefreshShownValue();
    }
}
