/*
 * Each call to OpenOrClose toggles whether the assigned communication bar is active.
 */
using UnityEngine;

public class OpenClose : MonoBehaviour {

    public GameObject CommunicationBar;

    public void OpenOrClose()
    {
        CommunicationBar.SetActive(!CommunicationBar.activeSelf);
    }
}
