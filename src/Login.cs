/*
 * Drives the login form. The checks enable the submit button and colour the fields, and a
 * coroutine posts the identifier and password to a local PHP endpoint. The reply is a
 * semicolon-separated string whose first field is a status code. On "0", the remaining fields fill
 * the static UserManager and the Launcher scene loads. VerifyInputs can enable or disable the
 * button, while the ...End handlers only ever disable it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;

public class Login : MonoBehaviour
{
    public InputField identifier;
    public InputField password;
    public Button submitButton;

    public Color colorWhenGoodInput;
    public Color colorWhenBadInput;

    const string usernameFormat = "^[-0-9a-zA-Z.+_]+$";
    const string mailAddressFormat = "^[-0-9a-zA-Z.+_]+@[-0-9a-zA-Z.+_]+\\.[a-zA-Z]{2,4}$";
    /// <summary>
    /// The password must contain at least one lowercase letter, one uppercase letter, one digit and
    /// one of @$!%*?&amp;, may contain only those characters, and must be at least 8 long.
    /// </summary>
    const string passwordFormat = "^(?=.*[a-z])(?=.*[A-Z])(?=.*\\d)(?=.*[@$!%*?&])[A-Za-z\\d@$!%*?&]{8,}$";


    public void CallLogin()
    {
        StartCoroutine(LoginAction());
    }

    IEnumerator LoginAction()
    {
        WWWForm form = new WWWForm();
        form.AddField("identifier", identifier.text);
        form.AddField("password", password.text);
        using UnityWebRequest www = UnityWebRequest.Post("http://localhost/sqlconnect/login.php", form);
        yield return www.SendWebRequest();

        if (www.downloadHandler.text.Split(';')[0] == "0")
        {
            Debug.Log("User Loged in.");
            // LoadScene takes effect after the current frame, so the UserManager fields set below
            // are already in place when the Launcher scene starts.
            SceneManager.LoadScene("Launcher");

            UserManager.username = www.downloadHandler.text.Split(';')[1];
            UserManager.email = www.downloadHandler.text.Split(';')[2];
            UserManager.country = www.downloadHandler.text.Split(';')[3];
            UserManager.creationDate = long.Parse(www.downloadHandler.text.Split(';')[4]);
        }
        else
        {
            // The whole reply is logged, so the error number is whatever text the server returned.
            Debug.Log("User login failed. Error #" + www.downloadHandler.text);
        }
    }

    public void VerifyInputs()
    {
        // Both checks must pass. This is the only place in the class that sets the button back to
        // interactable.
        submitButton.interactable = (VerifyIdentifier() && VerifyPassword());
    }

    bool VerifyIdentifier()
    {
        // Accepts a username or a mail address of at least 3 characters. For example, "ab" matches
        // the username pattern but fails on length.
        if ((!Regex.IsMatch(identifier.text, usernameFormat) && !Regex.IsMatch(identifier.text, mailAddressFormat)) || identifier.text.Length < 3)
        {
            return false;
        }

        return true;
    }

    public void VerifyIdentifierEnd()
    {
        if (!VerifyIdentifier())
        {
            var colors = identifier.colors;
            colors.normalColor = colorWhenBadInput;
            identifier.colors = colors;
            submitButton.interactable = false;
        }
        else
        {
            var colors = identifier.colors;
            colors.normalColor = colorWhenGoodInput;
            identifier.colors = colors;
        }
    }

    bool VerifyPassword()
    {
        if (!Regex.IsMatch(password.text, passwordFormat))
        {
            return false;
        }

        return true;
    }

    public void VerifyPasswordEnd()
    {
        if (!VerifyPassword())
        {
            var colors = password.colors;
            colors.normalColor = colorWhenBadInput;
            password.colors = colors;
            submitButton.interactable = false;
        }
        else
        {
            var colors = password.colors;
            colors.normalColor = colorWhenGoodInput;
            password.colors = colors;
        }
    }

    public void GoToRegister()
    {
        SceneManager.LoadScene("Register");
    }
}
