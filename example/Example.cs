// Plays the engine's part: builds each scene's objects and sets their fields as the editor would, runs the player loop,
// and takes the user's part from the console.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Index of the language given to Traductor.ChangeLanguage for every scene. Main takes it from
    /// the first argument, where a non-numeric value makes int.Parse throw, and the tests set it
    /// directly.
    /// </summary>
    public static int languageId;
    /// <summary>
    /// Name of the last scene built. Play picks its prompts by it, and the tests read it to see
    /// which scene a load ended on.
    /// </summary>
    public static string scene;
    /// <summary>
    /// These four hold the components of the latest Build so Play and the tests can drive them.
    /// Each keeps pointing at its old object when a scene that does not set it is built.
    /// </summary>
    public static Login login;
    public static Register register;
    public static OpenClose bar;
    public static CheckLauncherUpdate update;

    /// <summary>
    /// Given to the good and bad input colors of Login and Register; the tests look for ": "
    /// followed by the red one in the printed output.
    /// </summary>
    static readonly Color good = new Color(0, 1, 0);
    static readonly Color bad = new Color(1, 0, 0);

    static void Main(string[] args)
    {
        Application.version = "1.0";
        languageId = args.Length > 0 ? int.Parse(args[0]) : 0;
        // PlayerLoop.Run calls this when a scene load is pending, after clearing every object, so
        // each scene is rebuilt from scratch.
        SceneManager.buildScene = Build;
        Build("Start");
        // Run plays frames until nothing is pending and gives false after Application.Quit. Play
        // then handles one console action, and the && keeps Play from running once Run has
        // returned false.
        while (PlayerLoop.Run() && Play())
        {
        }
    }

    public static void Build(string sceneName)
    {
        scene = sceneName;
        // Built first for every scene, because a scene load clears every object, including the
        // previous traductor.
        GameObject traductorManager = TraductorManager();
        if (scene == "Start")
        {
            Trad status = New<Text>("status").gameObject.AddComponent<Trad>();
            status.traductorManager = traductorManager;
            update = New<CheckLauncherUpdate>("update");
            update.text = status;
            update.versionUrl = "http://localhost/Version.txt";
            string[] words = { "english", "french" };
            // Two empty options, one per entry of words. The loop below gives each index a
            // TradDropDown with its word, so words must have at least as many entries as there are
            // options.
            Dropdown language = Options("language", "", "");
            // An index outside the options falls back to 0: with languageId 5 and two options, 5 <
            // 2 fails and the first entry is selected.
            language.value = languageId < language.options.Count ? languageId : 0;
            for (int i = 0; i < language.options.Count; i++)
            {
                TradDropDown option = language.gameObject.AddComponent<TradDropDown>();
                option.traductorManager = traductorManager;
                option.optionIndex = i;
                option.wordToTrad = words[i];
            }
        }
        else if (scene == "Login")
        {
            login = New<Login>("login");
            login.identifier = New<InputField>("identifier");
            login.password = New<InputField>("password");
            login.submitButton = New<Button>("submit");
            login.colorWhenGoodInput = good;
            login.colorWhenBadInput = bad;
        }
        else if (scene == "Register")
        {
            register = New<Register>("register");
            // Index 0 is the "Country" placeholder. Since value stays 0, RefreshShownValue writes
            // "Country" into the caption, which register.country also refers to.
            register.countryDropDown = Options("country", "Country", "France", "Belgium", "Canada");
            register.country = register.countryDropDown.captionText;
            register.countryDropDown.RefreshShownValue();
            register.emailAddress = New<InputField>("email");
            register.username = New<InputField>("username");
            register.password = New<InputField>("password");
            register.passwordVerification = New<InputField>("verification");
            register.submitButton = New<Button>("submit");
            register.colorWhenGoodInput = register.colorGoodCountry = good;
            register.colorWhenBadInput = register.colorBadCountry = bad;
        }
        else if (scene == "Launcher")
        {
            Profile profile = New<Profile>("profile");
            profile.usernameText = New<Text>("username");
            profile.emailText = New<Text>("email");
            profile.countryText = New<Text>("country");
            profile.creationDateText = New<Text>("creationDate");
            bar = New<OpenClose>("openClose");
            // A bare object whose activeSelf OpenOrClose toggles and Play reports.
            bar.CommunicationBar = new GameObject("communicationBar");
        }
    }

    static GameObject TraductorManager()
    {
        GameObject traductorManager = new GameObject("traductor");
        Traductor traductor = traductorManager.AddComponent<Traductor>();
        // Traductor.xml must sit next to the executable; File.ReadAllText throws if it is missing.
        traductor.traductorXml = new TextAsset { text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Traductor.xml")) };
        traductor.ChangeLanguage(languageId);
        return traductorManager;
    }

    /// <summary>
    /// AddComponent only queues the component, so its Awake and Start run at the next PlayerLoop
    /// frame, after Build has set every field.
    /// </summary>
    static T New<T>(string name) where T : MonoBehaviour, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    static Dropdown Options(string name, params string[] options)
    {
        Dropdown dropdown = New<Dropdown>(name);
        // The caption gets its own object named after the dropdown, so its printed lines read, for
        // example, "country caption: France".
        dropdown.captionText = New<Text>(name + " caption");
        foreach (string option in options)
        {
            dropdown.options.Add(new Dropdown.OptionData { text = option });
        }
        return dropdown;
    }

    static bool Play()
    {
        if (scene == "Login")
        {
            string identifier = Ask("identifier (empty: register)");
            // An empty answer asks for the other scene. The load itself happens in the next Run,
            // so returning true keeps the loop going.
            if (identifier == "")
            {
                login.GoToRegister();
                return true;
            }
            // Each step types one field; && stops at the first end of input, which makes Play
            // return false.
            return Type(login.identifier, identifier, login.VerifyInputs, login.VerifyIdentifierEnd)
                && Type(login.password, Ask("password"), login.VerifyInputs, login.VerifyPasswordEnd)
                && Submit(login.submitButton, login.CallLogin);
        }
        if (scene == "Register")
        {
            string country = Ask("country (" + string.Join(", ", register.countryDropDown.options.ConvertAll(option => option.text)) + "; empty: log in)");
            if (country == "")
            {
                register.GoToLogin();
                return true;
            }
            // FindIndex gives -1 for a name that is not listed, and Math.Max turns that into 0,
            // the placeholder. For example, "Spain" gives -1, then 0, and the caption shows
            // "Country".
            register.countryDropDown.value = Math.Max(0, register.countryDropDown.options.FindIndex(option => option.text == country));
            register.countryDropDown.RefreshShownValue();
            // Rechecks the inputs with the new country before any field is typed.
            register.VerifyInputs();
            return Type(register.emailAddress, Ask("email"), register.VerifyInputs, register.VerifyEmailEnd)
                && Type(register.username, Ask("username"), register.VerifyInputs, register.VerifyUsernameEnd)
                && Type(register.password, Ask("password"), register.VerifyInputs, register.VerifyPasswordEnd)
                && Type(register.passwordVerification, Ask("verification"), register.VerifyInputs, register.VerifyPasswordVerificationEnd)
                && Submit(register.submitButton, register.CallRegister);
        }
        // Every scene other than Login and Register takes one of three words; any other word does
        // nothing but keeps the loop running.
        string word = Ask("bar, logout or quit");
        if (word == "bar")
        {
            bar.OpenOrClose();
            Console.WriteLine("communication bar " + (bar.CommunicationBar.activeSelf ? "shown" : "hidden"));
        }
        else if (word == "logout")
        {
            UserManager.LogOut();
            SceneManager.LoadScene("Login");
        }
        // A null word means the console input has ended.
        return word != null && word != "quit";
    }

    static string Ask(string prompt)
    {
        Console.Write(prompt + ": ");
        return Console.ReadLine();
    }

    /// <summary>
    /// Sets the text as typing would, then calls the change check and the end-of-edit check, in
    /// that order. A null text (end of input) types nothing and gives false.
    /// </summary>
    static bool Type(InputField field, string text, Action verifyInputs, Action verifyEnd)
    {
        if (text == null)
        {
            return false;
        }
        field.text = text;
        verifyInputs();
        verifyEnd();
        return true;
    }

    /// <summary>
    /// Returns true either way, so a disabled button only prints a line and the scene is asked
    /// again on the next turn.
    /// </summary>
    static bool Submit(Button submitButton, Action submit)
    {
        if (submitButton.interactable)
        {
            submit();
        }
        else
        {
            Console.WriteLine("submit is disabled");
        }
        return true;
    }
}
