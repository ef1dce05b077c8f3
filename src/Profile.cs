/*
 * Shows the logged-in user's profile from the static UserManager fields. Awake sends anyone not
 * logged in to the Login scene. Start fills the labels only when logged in, because the scene
 * switch waits until the frame ends and Start may still run before it. The creation date is stored
 * as Unix seconds and shown in local time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Profile : MonoBehaviour
{

    public Text usernameText;
    public Text emailText;
    public Text countryText;
    public Text creationDateText;

    public AudioSource audioSource;

    private void Awake()
    {

        if (!UserManager.LoggedIn)
        {
            SceneManager.LoadScene("Login");
        }
    }

    private void Start()
    {
        if (UserManager.LoggedIn)
        {
            usernameText.text = "Username: " + UserManager.username;
            emailText.text = "Email: " + UserManager.email;
            countryText.text = "Country: " + UserManager.country;
            DateTime creationDate = UnixTimeStampToDateTime(UserManager.creationDate);
            // Parts are not zero-padded, so a time of 9:05:00 shows as "9:5:0".
            creationDateText.text = "Creation date: " + creationDate.Day + "/" + creationDate.Month + "/" + creationDate.Year + " [" + creationDate.Hour + ":" + creationDate.Minute + ":" + creationDate.Second + "]";
        }
    }

    public static DateTime UnixTimeStampToDateTime(long unixTimeStamp)
    {
        // Unix timestamp is seconds past epoch
        System.DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        // The epoch is built as UTC, so ToLocalTime shifts the result by the machine's time zone.
        dateTime = dateTime.AddSeconds(unixTimeStamp).ToLocalTime();
        return dateTime;
    }

}
