/*
 * Drives the registration form. Each field has its own check. The ...End handlers colour one field
 * good or bad when editing ends and can only disable the submit button. VerifyInputs enables the
 * button only when every check passes. CallRegister posts country, email, username and password to
 * a local PHP endpoint. A reply of exactly "0" returns to the Login scene, and any other reply is
 * logged as the error.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;

public class Register : MonoBehaviour
{
    public Text country;
    public Dropdown countryDropDown;

    public InputField emailAddress;
    public InputField username;
    public InputField password;
    public InputField passwordVerification;

    public Button submitButton;

    public Color colorWhenGoodInput;
    public Color colorWhenBadInput;

    public Color colorGoodCountry;
    public Color colorBadCountry;

    const string usernameFormat = "^[-0-9a-zA-Z.+_]+$";
    const string mailAddressFormat = "^[-0-9a-zA-Z.+_]+@[-0-9a-zA-Z.+_]+\\.[a-zA-Z]{2,4}$";
    const string passwordFormat = "^(?=.*[a-z])(?=.*[A-Z])(?=.*\\d)(?=.*[@$!%*?&])[A-Za-z\\d@$!%*?&]{8,}$";


    public void CallRegister()
    {
        StartCoroutine(RegisterAction());
    }

    IEnumerator RegisterAction()
    {
        WWWForm form = new WWWForm();
        // The country sent is the label's displayed text, not a dropdown index.
        form.AddField("country", country.text);
        form.AddField("email", emailAddress.text);
        form.AddField("username", username.text);
        form.AddField("password", password.text);
        using UnityWebRequest www = UnityWebRequest.Post("http://localhost/sqlconnect/register.php", form);
        yield return www.SendWebRequest();

        if (www.downloadHandler.text == "0")
        {
            Debug.Log("User created successfully.");
            SceneManager.LoadScene("Login");
        }
        else
        {
            Debug.Log("User creation failed. Error #" + www.downloadHandler.text);
        }
    }
    
    public void VerifyInputs()
    {
        // && stops at the first failing check. VerifyCountry comes first and recolours the
        // dropdown on every call, but the checks after a failure do not run.
        submitButton.interactable = (VerifyCountry() && VerifyEmail() && VerifyUsername() && VerifyPassword() && VerifyPasswordVerification());
    }

    bool VerifyCountry()
    {
        var colors = countryDropDown.colors;

        // A label still reading "Country" counts as no choice made. Any other text is accepted.
        if (country.text == "Country")
        {
            country.color = colorBadCountry;
            colors.normalColor = colorWhenBadInput;
            countryDropDown.colors = colors;
            return false;
        }
        else
        {
            country.color = colorGoodCountry;
            colors.normalColor = colorWhenGoodInput;
            countryDropDown.colors = colors;
        }

        return true;
    }

    bool VerifyEmail()
    {
        if (!Regex.IsMatch(emailAddress.text, mailAddressFormat))
        {
            return false;
        }
        
        return true;
    }

    public void VerifyEmailEnd()
    {
        if (!VerifyEmail())
        {
            var colors = emailAddress.colors;
            colors.normalColor = colorWhenBadInput;
            emailAddress.colors = colors;
            submitButton.interactable = false;
        }
        else
        {
            var colors = emailAddress.colors;
            colors.normalColor = colorWhenGoodInput;
            emailAddress.colors = colors;
        }
    }

    bool VerifyUsername()
    {
        // The length must be between 3 and 16. For example, "ab" or a 17-character name fails even
        // when every character is allowed.
        if (!Regex.IsMatch(username.text, usernameFormat) || username.text.Length < 3 || username.text.Length > 16)
        {
            return false;
        }

        return true;
    }

    public void VerifyUsernameEnd()
    {
        if (!VerifyUsername())
        {
            var colors = username.colors;
            colors.normalColor = colorWhenBadInput;
            username.colors = colors;
            submitButton.interactable = false;
        }
        else
        {
            var colors = username.colors;
            colors.normalColor = colorWhenGoodInput;
            username.colors = colors;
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

    bool VerifyPasswordVerification()
    {
        // This is an exact string comparison, so letter case and trailing spaces must match.
        if (passwordVerification.text != password.text)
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
    public void VerifyPasswordVerificationEnd()
    {
        // Marks the repeat field bad if it breaks the password rules or differs from the password.
        // A repeat that equals a valid password therefore shows as good.
        if (!Regex.IsMatch(passwordVerification.text, passwordFormat) || passwordVerification.text != password.text)
        {
            var colors = passwordVerification.colors;
            colors.normalColor = colorWhenBadInput;
            passwordVerification.colors = colors;
            submitButton.interactable = false;
        }
        else
        {
            var colors = passwordVerification.colors;
            colors.normalColor = colorWhenGoodInput;
            passwordVerification.colors = colors;
        }
    }

    public void GoToLogin()
    {
        SceneManager.LoadScene("Login");
    }
}
