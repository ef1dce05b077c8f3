/*
 * Holds the current user's details in static fields that persist across scene loads. A non-null
 * username means logged in, and LogOut clears every field.
 */
using UnityEngine;

public static class UserManager
{
    public static string username;
    public static string email;
    public static string country;
    public static long creationDate;

    public static bool LoggedIn { get { return username != null; } }

    public static void LogOut()
    {
        username = null;
        email = null;
        country = null;
        creationDate = 0;
    }
}
