/*
 * Runs the launcher's startup version check. A coroutine shows status keys through a Trad label,
 * fetches a version string over HTTP and compares it, trimmed, with the running application's
 * version. A match or a network error leads to the Login scene, while a mismatch opens an external
 * patcher executable and quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;

public class CheckLauncherUpdate : MonoBehaviour
{
    public Trad text;
    public string versionUrl = "https://raw.githubusercontent.com/example-user/Launcher/master/Version.txt";

    private void Start()
    {
        StartCoroutine(CheckLauncherUpdateAction());
    }

    IEnumerator CheckLauncherUpdateAction()
    {
        string actualVersion = Application.version;

        text.wordToTrad = "checkForUpdate";
        // Each status key stays on screen for one second. The Trad label re-translates it every
        // frame, so assigning the key is enough.
        yield return new WaitForSeconds(1f);

        text.wordToTrad = "establishConnection";
        yield return new WaitForSeconds(1f);

        using UnityWebRequest www = UnityWebRequest.Get(versionUrl);
        yield return www.SendWebRequest();

        // A failed request does not stop startup: it goes straight to Login without showing a
        // status.
        if (www.error != null)
        {
            SceneManager.LoadScene("Login");
        }
        else if (www.downloadHandler.text.Trim() == actualVersion)
        {
            text.wordToTrad = "launcherUpToDate";
            yield return new WaitForSeconds(1f);
            SceneManager.LoadScene("Login");
        }
        else
        {
            text.wordToTrad = "updateAvailable";
            yield return new WaitForSeconds(1f);
            ApplyUpdate();
        }
    }

    void ApplyUpdate()
    {
        Application.OpenURL(Application.dataPath + "/../../LauncherPatcher/LauncherPatcher.exe");
        Application.Quit();
    }
}
