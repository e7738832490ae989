// Stand-in for Unity's renderers and devices: Sprite, SpriteRenderer, TextMesh, Animator,
// MeshFilter/Mesh, Camera; the speaker (AudioSource and AudioClip print what plays); WWW (really
// reads file:// and http:// addresses); the Java side (AndroidJavaClass/AndroidJavaObject print
// each call with its arguments and answer the type's default).
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    /// <summary>Missing art: a blank placeholder with a name and a size.</summary>
    public class Sprite : Object
    {
        public Vector2 size = new Vector2(32, 32);
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class Animator : Behaviour { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];

        public int vertexCount { get { return vertices.Length; } }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Camera : Behaviour
    {
        static Camera mainCamera;

        public static Camera main
        {
            get
            {
                if (mainCamera == null) mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
                return mainCamera;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public enum AudioType { MPEG, WAV, OGGVORBIS }

    public class AudioClip : Object { }

    /// <summary>The speaker: prints what plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;

        public void Play() { Debug.Log("AudioSource plays " + (clip == null ? "nothing" : clip.name)); }

        public void PlayOneShot(AudioClip oneShot) { Debug.Log("AudioSource plays one shot " + (oneShot == null ? "nothing" : oneShot.name)); }
    }

    /// <summary>Reads a file:// or http:// address when made, so it is done at once.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly string url;

        public byte[] bytes;
        public string error;
        public bool isDone { get { return true; } }

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("file://")) bytes = File.ReadAllBytes("/" + url.Substring(7).TrimStart('/'));
                else
                {
                    HttpResponseMessage response = client.GetAsync(url).Result;
                    if (response.IsSuccessStatusCode) bytes = response.Content.ReadAsByteArrayAsync().Result;
                    else error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }

        public AudioClip GetAudioClip() { return GetAudioClip(false, false, AudioType.MPEG); }

        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            return bytes == null ? null : new AudioClip { name = Path.GetFileNameWithoutExtension(url.Split('?')[0]) };
        }

        public void Dispose() { }
    }

    /// <summary>The Java side: each call is printed with its arguments and answers the type's default.</summary>
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string method, params object[] args) { Print(method, args); }

        public T Call<T>(string method, params object[] args) { Print(method, args); return Default<T>(method); }

        public T GetStatic<T>(string field) { Print(field, new object[0]); return Default<T>(field); }

        void Print(string member, object[] args) { Debug.Log("Java " + className + "." + member + "(" + string.Join(", ", args) + ")"); }

        static T Default<T>(string name) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
