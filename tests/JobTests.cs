/*
 * Drives the scripts through Example.Build and the stub player loop against the SqlConnect server,
 * which starts once for the whole class, and checks the scene each step ends on, the component
 * fields and the lines printed to the console. Each test's constructor sends the console to a
 * fresh StringWriter and resets the version, language, logged-in user and scene builder, so a test
 * sees only its own output. All of that state is static, as are the server's port and its user
 * list, so test parallelization is turned off. Users registered by one test stay for the rest of
 * the run, which is why tests use different usernames.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// The text a Selectable prints when its colors turn red, without the field name; a bad email,
    /// for example, prints "email" followed by this.
    /// </summary>
    static readonly string bad = ": " + new Color(1, 0, 0);
    readonly StringWriter output = new StringWriter();

    static JobTests()
    {
        // Runs once per test run and serves version "1.0", which matches the version each test
        // sets unless the test changes it.
        SqlConnect.Start("1.0");
    }

    public JobTests()
    {
        Console.SetOut(output);
        Application.version = "1.0";
        Example.languageId = 0;
        UserManager.LogOut();
        // PlayerLoop calls this to build each scene that a test loads.
        SceneManager.buildScene = Example.Build;
    }

    /// <summary>
    /// The pending scene is built inside Run, which then plays frames until idle; false means
    /// Application.Quit was called.
    /// </summary>
    static bool Load(string scene)
    {
        SceneManager.LoadScene(scene);
        return PlayerLoop.Run();
    }

    /// <summary>
    /// Language 5 is outside the two-entry dropdown, so Build falls back to index 0, and the test
    /// expects English text throughout.
    /// </summary>
    [Theory]
    [InlineData(1, "(?s)status: Recherche de mises.*caption: Français.*status: Connexion.*status: Le launcher est à jour")]
    [InlineData(5, "(?s)status: Checking for updates.*caption: English.*status: Connecting.*status: The launcher is up to date")]
    public void UpToDateLauncherShowsTheTranslatedStatusThenLogin(int languageId, string status)
    {
        Example.languageId = languageId;
        Assert.True(Load("Start"));
        Assert.Equal("Login", Example.scene);
        Assert.Matches(status, output.ToString());
    }

    [Fact]
    public void OutdatedLauncherOpensThePatcherAndQuits()
    {
        // Differs from the served "1.0", so the update path runs and quits, which Load reports as
        // false.
        Application.version = "0.9";
        Assert.False(Load("Start"));
        Assert.Matches("(?s)status: An update is available.*OpenURL: .*/LauncherPatcher/LauncherPatcher.exe", output.ToString());
    }

    [Fact]
    public void FailedVersionRequestGoesOnToLogin()
    {
        Example.Build("Start");
        // Nothing is expected to listen on port 1, so the request fails and sets error; the scene
        // still moves on to Login.
        Example.update.versionUrl = "http://localhost:1/";
        PlayerLoop.Run();
        Assert.Equal("Login", Example.scene);
    }

    /// <summary>
    /// Each row breaks one input and names the field expected to turn red; the first row breaks
    /// none.
    /// </summary>
    [Theory]
    [InlineData("France", "b@x.io", "bob", "Secret1!", "Secret1!", null)]
    [InlineData("Country", "b@x.io", "bob", "Secret1!", "Secret1!", "country")]
    [InlineData("France", "b@x", "bob", "Secret1!", "Secret1!", "email")]
    [InlineData("France", "b@x.io", "b?b", "Secret1!", "Secret1!", "username")]
    [InlineData("France", "b@x.io", "bob", "secret12", "secret12", "password")]
    [InlineData("France", "b@x.io", "bob", "Secret1!", "Secret2!", "verification")]
    public void RegisterEnablesSubmitOnlyWhenEveryCheckPasses(string country, string email, string username, string password, string verification, string badField)
    {
        Load("Register");
        Register register = Example.register;
        register.country.text = country;
        register.emailAddress.text = email;
        register.username.text = username;
        register.password.text = password;
        register.passwordVerification.text = verification;
        register.VerifyInputs();
        register.VerifyEmailEnd();
        register.VerifyUsernameEnd();
        register.VerifyPasswordEnd();
        register.VerifyPasswordVerificationEnd();
        Assert.Equal(badField == null, register.submitButton.interactable);
        // With badField null, null + bad is just the suffix, so the assert then requires that no
        // field was printed red at all.
        Assert.Equal(badField != null, output.ToString().Contains(badField + bad));
    }

    [Theory]
    [InlineData("bob@example.com", "Secret1!", null)]
    [InlineData("b b", "Secret1!", "identifier")]
    [InlineData("bob", "secret12", "password")]
    public void LoginEnablesSubmitOnlyWhenBothChecksPass(string identifier, string password, string badField)
    {
        Load("Login");
        Login login = Example.login;
        login.identifier.text = identifier;
        login.password.text = password;
        login.VerifyInputs();
        login.VerifyIdentifierEnd();
        login.VerifyPasswordEnd();
        Assert.Equal(badField == null, login.submitButton.interactable);
        Assert.Equal(badField != null, output.ToString().Contains(badField + bad));
    }

    /// <summary>
    /// Fills the fields directly without running the checks, posts the form and runs frames so the
    /// answer and any scene load are handled.
    /// </summary>
    static void RegisterUser(string username, string email)
    {
        Load("Register");
        Register register = Example.register;
        register.country.text = "France";
        register.emailAddress.text = email;
        register.username.text = username;
        register.password.text = "Secret1!";
        register.CallRegister();
        PlayerLoop.Run();
    }

    [Fact]
    public void RegisterLoadsLoginThenRefusesATakenUsername()
    {
        RegisterUser("dave", "dave@example.com");
        Assert.Equal("Login", Example.scene);
        // Same username with a new email: the server answers error 3 and the scene stays on
        // Register.
        RegisterUser("dave", "other@example.com");
        Assert.Equal("Register", Example.scene);
        Assert.Contains("User creation failed. Error #3", output.ToString());
    }

    [Theory]
    [InlineData("carol", "Secret1!", true)]
    [InlineData("carol", "Secret2!", false)]
    public void LoginFillsUserManagerAndLoadsTheLauncher(string identifier, string password, bool loggedIn)
    {
        // Both rows register carol. Whichever runs second gets error 3, but the first account
        // stays, so the login behaves the same.
        RegisterUser("carol", "carol@example.com");
        Load("Login");
        Example.login.identifier.text = identifier;
        Example.login.password.text = password;
        Example.login.CallLogin();
        PlayerLoop.Run();
        Assert.Equal(loggedIn ? "Launcher" : "Login", Example.scene);
        // A failed login leaves the user as LogOut in the constructor set it.
        Assert.Equal(loggedIn ? "carol;carol@example.com;France" : ";;", UserManager.username + ";" + UserManager.email + ";" + UserManager.country);
        // A fresh account is under 600 seconds old. After a failure creationDate is 0, so the
        // difference is the current Unix time, and only the upper bound is waived.
        Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - UserManager.creationDate, 0, loggedIn ? 600 : long.MaxValue);
    }

    [Fact]
    public void ProfileShowsTheUserElseLoadsLogin()
    {
        // With no user logged in, loading the launcher ends on Login instead.
        Load("Launcher");
        Assert.Equal("Login", Example.scene);
        UserManager.username = "bob";
        UserManager.email = "b@x.io";
        UserManager.country = "France";
        // One second before the end of the first day in UTC. The expected text uses the local
        // date, so it holds in any time zone, and it shows the parts unpadded, for example
        // 1/1/1970 [23:59:59] in UTC.
        UserManager.creationDate = 86399;
        Load("Launcher");
        DateTime date = DateTimeOffset.FromUnixTimeSeconds(86399).LocalDateTime;
        Assert.Equal("Launcher", Example.scene);
        Assert.Contains("username: Username: bob\nemail: Email: b@x.io\ncountry: Country: France\ncreationDate: Creation date: "
            + date.Day + "/" + date.Month + "/" + date.Year + " [" + date.Hour + ":" + date.Minute + ":" + date.Second + "]", output.ToString());
    }

    [Fact]
    public void CommunicationBarTogglesOnEachPress()
    {
        UserManager.username = "bob";
        Load("Launcher");
        // The bar starts shown, so the first press hides it and the second shows it again.
        Example.bar.OpenOrClose();
        Assert.False(Example.bar.CommunicationBar.activeSelf);
        Example.bar.OpenOrClose();
        Assert.True(Example.bar.CommunicationBar.activeSelf);
    }

    [Fact]
    public void LogOutClearsTheUser()
    {
        UserManager.username = "bob";
        UserManager.creationDate = 1;
        UserManager.LogOut();
        Assert.False(UserManager.LoggedIn);
        // LogOut also zeroes the creation date, not only the logged-in state.
        Assert.Equal(0, UserManager.creationDate);
    }
}
