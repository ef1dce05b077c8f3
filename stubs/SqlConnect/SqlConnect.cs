// Stand-in for the launcher's sqlconnect web server (login.php, register.php) and for the Version.txt that the update
// check fetches: a small HTTP server on http://localhost:80/ that keeps the users in memory for its run.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public static class SqlConnect
{
    class User
    {
        public string username;
        public string email;
        public string country;
        public string password;
        public long creationDate;
    }

    static readonly List<User> users = new List<User>();

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "1.0");
        Thread.Sleep(Timeout.Infinite);
    }

    public static void Start(string version)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:80/");
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
                string answer = context.Request.Url.AbsolutePath switch
                {
                    "/Version.txt" => version,
                    "/sqlconnect/register.php" => Register(form),
                    "/sqlconnect/login.php" => Login(form),
                    _ => ""
                };
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(answer));
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
    }

    static string Register(NameValueCollection form)
    {
        if (users.Exists(user => user.username == form["username"]))
        {
            return "3: username already taken";
        }
        if (users.Exists(user => user.email == form["email"]))
        {
            return "4: email already taken";
        }
        users.Add(new User { username = form["username"], email = form["email"], country = form["country"], password = form["password"], creationDate = DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
        return "0";
    }

    static string Login(NameValueCollection form)
    {
        User user = users.Find(user => user.username == form["identifier"] || user.email == form["identifier"]);
        if (user == null)
        {
            return "5: unknown username or email";
        }
        if (user.password != form["password"])
        {
            return "6: wrong password";
        }
        return "0;" + user.username + ";" + user.email + ";" + user.country + ";" + user.creationDate;
    }
}
