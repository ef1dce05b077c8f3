/*
 * Holds translation tables loaded once in Awake from an XML text asset. Each language element
 * becomes a dictionary from child element name to inner text, kept in document order, so a
 * language's id is its position. Trad and TradDropDown look up a key in the current language and
 * fall back to the first language when languageId is past the end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;

public class Traductor : MonoBehaviour
{
    public TextAsset traductorXml;
    public int languageId;
    readonly List<Dictionary<string, string>> languages = new List<Dictionary<string, string>>();

    private void Awake()
    {
        Reader();
    }

    public void ChangeLanguage(int _languageId)
    {
        // The id is not range-checked here. An id past the end falls back to the first language at
        // lookup time.
        languageId = _languageId;
    }
    
    public void Trad(string wordToTrad, Text text)
    {
        string translatedText;
        if (languageId < languages.Count)
        {
            // A missing key leaves translatedText null, and that value is assigned to the target
            // as is.
            languages[languageId].TryGetValue(wordToTrad, out translatedText);
            text.text = translatedText;
        }
        else
        {
            languages[0].TryGetValue(wordToTrad, out translatedText);
            text.text = translatedText;
        }
    }
    public void TradDropDown(string wordToTrad, Dropdown.OptionData text)
    {
        string translatedText;
        if (languageId < languages.Count)
        {
            languages[languageId].TryGetValue(wordToTrad, out translatedText);
            text.text = translatedText;
        }
        else
        {
            languages[0].TryGetValue(wordToTrad, out translatedText);
            text.text = translatedText;
        }
    }

    void Reader()
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(traductorXml.text);
        foreach (XmlElement languageNode in xmlDoc.GetElementsByTagName("language"))
        {
            XmlNodeList xnList = languageNode.ChildNodes;
            Dictionary<string, string> wordsKeyValue = new Dictionary<string, string>();
            foreach (XmlNode node in xnList)
            {
                // Element names are the keys, so a repeated name within one language makes Add
                // throw during Awake.
                wordsKeyValue.Add(node.Name, node.InnerText);
            }
            languages.Add(wordsKeyValue);
        }
    }
}
