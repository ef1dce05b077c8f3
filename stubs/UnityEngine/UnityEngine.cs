// Stand-in for the Unity engine, not the engine: the types that the scripts call, the console for a screen, and a plain
// player loop that a host runs after building a scene's objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class MonoBehaviour
    {
        public GameObject gameObject;

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                PlayerLoop.coroutines.Add(routine);
            }
        }
    }

    public class GameObject
    {
        public string name;
        internal readonly List<MonoBehaviour> components = new List<MonoBehaviour>();

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            PlayerLoop.objects.Add(this);
        }

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            // Components are only queued here, and Awake runs together with Start at the next
            // PlayerLoop frame, unlike Unity, which calls Awake during AddComponent.
            PlayerLoop.starting.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }
    }

    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        internal static readonly List<IEnumerator> coroutines = new List<IEnumerator>();
        internal static bool quit;

        // A frame at a time until nothing is pending; false once Application.Quit was called.
        public static bool Run()
        {
            quit = false;
            while (true)
            {
                List<MonoBehaviour> added = starting.ToList();
                starting.Clear();
                added.ForEach(component => Call(component, "Awake"));
                added.ForEach(component => Call(component, "Start"));
                foreach (GameObject gameObject in objects.Where(gameObject => gameObject.activeSelf).ToList())
                {
                    gameObject.components.ToList().ForEach(component => Call(component, "Update"));
                }
                foreach (IEnumerator routine in coroutines.ToList())
                {
                    if (!(routine.Current is WaitForSeconds wait && DateTime.Now < wait.end) && !routine.MoveNext())
                    {
                        coroutines.Remove(routine);
                    }
                }
                if (SceneManager.sceneToLoad != null)
                {
                    string scene = SceneManager.sceneToLoad;
                    SceneManager.sceneToLoad = null;
                    objects.Clear();
                    starting.Clear();
                    coroutines.Clear();
                    SceneManager.buildScene(scene);
                }
                if (quit)
                {
                    return false;
                }
                if (starting.Count == 0 && coroutines.Count == 0)
                {
                    return true;
                }
                Thread.Sleep(10);
            }
        }

        static void Call(MonoBehaviour component, string message)
        {
            component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
        }
    }

    public static class Application
    {
        public static string version = "";
        /// <summary>
        /// The working directory, unlike Unity, where dataPath is the project's Assets folder or
        /// the player's data folder.
        /// </summary>
        public static string dataPath = Environment.CurrentDirectory;

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            PlayerLoop.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class WaitForSeconds
    {
        internal readonly DateTime end;

        public WaitForSeconds(float seconds)
        {
            // Wall-clock time, unlike Unity, which counts scaled game time.
            end = DateTime.Now.AddSeconds(seconds);
        }
    }

    public record struct Color(float r, float g, float b, float a = 1);

    public class TextAsset
    {
        public string text;
    }

    public class AudioSource : MonoBehaviour
    {
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            fields[fieldName] = value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static string sceneToLoad;

        public static Action<string> buildScene;

        public static void LoadScene(string sceneName)
        {
            sceneToLoad = sceneName;
        }
    }
}

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Selectable : MonoBehaviour
    {
        ColorBlock colorBlock;
        public bool interactable = true;

        public ColorBlock colors
        {
            get { return colorBlock; }
            set
            {
                colorBlock = value;
                Console.WriteLine(gameObject.name + ": " + value.normalColor);
            }
        }
    }

    public class Button : Selectable
    {
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Text : MonoBehaviour
    {
        string shownText = "";
        public Color color;

        public string text
        {
            get { return shownText; }
            set
            {
                if (value != shownText)
                {
                    Console.WriteLine(gameObject.name + ": " + value);
                }
                shownText = value;
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        /// <summary>
        /// A plain field, unlike Unity's value, which clamps to the options and refreshes the
        /// caption. Here callers must call RefreshShownValue themselves, and it throws for an index
        /// outside options.
        /// </summary>
        public int value;
        public Text captionText;

        public void RefreshShownValue()
        {
            captionText.text = options[value].text;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text = "";
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly HttpRequestMessage request;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public string error;

        UnityWebRequest(HttpRequestMessage request)
        {
            this.request = request;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(new HttpRequestMessage(HttpMethod.Get, uri));
        }

        public static UnityWebRequest Post(string uri, WWWForm form)
        {
            return new UnityWebRequest(new HttpRequestMessage(HttpMethod.Post, uri) { Content = new FormUrlEncodedContent(form.fields) });
        }

        // Runs the request at once; a failed connection sets error, as in the engine.
        public object SendWebRequest()
        {
            try
            {
                downloadHandler.text = client.Send(request).Content.ReadAsStringAsync().Result;
            }
            catch (Exception exception)
            {
                error = exception.Message;
            }
            // Returns null instead of an async operation, so a coroutine yielding it resumes on
            // the next frame. A non-success HTTP status leaves error null, unlike Unity, which
            // sets error for it.
            return null;
        }

        public void Dispose()
        {
            request.Dispose();
        }
    }
}
