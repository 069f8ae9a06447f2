// Stand-in for Unity's WWW, the Android Java bridge and the immediate-mode GUI (Unity is not rebuilt here).
// This machine has no internet: a web address fails at once; a local file (a path or file://) is read.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private readonly byte[] mBytes;

        public WWW(string pUrl)
        {
            url = pUrl;
            string tPath = pUrl.StartsWith("file://", StringComparison.Ordinal) ? pUrl.Substring("file://".Length) : pUrl;
            if (pUrl.Contains("://") && !pUrl.StartsWith("file://", StringComparison.Ordinal)) {
                error = "Cannot connect to destination host";
            } else if (!File.Exists(tPath)) {
                error = "Couldn't open file " + tPath;
            } else {
                mBytes = File.ReadAllBytes(tPath);
            }
        }

        public string url { get; private set; }
        public string error { get; private set; }

        public bool isDone {
            get { return true; }
        }

        public float progress {
            get { return 1f; }
        }

        public byte[] bytes {
            get { return mBytes ?? new byte[0]; }
        }

        public string text {
            get { return mBytes == null ? string.Empty : System.Text.Encoding.UTF8.GetString(mBytes); }
        }

        public Texture2D texture {
            get {
                Texture2D tTexture = new Texture2D(2, 2);
                if (mBytes != null) {
                    tTexture.LoadImage(mBytes);
                }
                return tTexture;
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The Java bridge of an Android player; there is no Java here, so calls do nothing.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string pClassName, params object[] pArgs)
        {
        }

        public void Call(string pMethodName, params object[] pArgs)
        {
        }

        public void CallStatic(string pMethodName, params object[] pArgs)
        {
        }

        public T CallStatic<T>(string pMethodName, params object[] pArgs)
        {
            return default(T);
        }

        public T GetStatic<T>(string pFieldName)
        {
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string pClassName) : base(pClassName)
        {
        }
    }

    public class GUIStyle
    {
    }

    public class GUILayoutOption
    {
    }

    /// <summary>Immediate-mode drawing; nothing is drawn here, but the texts GUILayout labels in this frame's GUI pass
    /// are kept in order.</summary>
    public static class GUI
    {
        public static readonly List<string> Labels = new List<string>();
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        public static void DrawTexture(Rect pPosition, Texture pImage)
        {
        }

        public static void Label(Rect pPosition, string pText)
        {
        }
    }

    public static class GUILayout
    {
        public static void Label(string pText, params GUILayoutOption[] pOptions)
        {
            GUI.Labels.Add(pText);
        }
    }

    public class NavMeshAgent : Behaviour
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
    }
}
