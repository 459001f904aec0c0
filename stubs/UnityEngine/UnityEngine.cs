// Unity 引擎的替身（stand-in）：Unity 在这里无法获得，也不重写。
// 只有 src/ 调用的成员，加上宿主驱动引擎所需的：屏幕大小、输入、跑一帧（Engine.RunFrame）。
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer,
        Android,
        WindowsEditor,
        WindowsPlayer,
        OSXPlayer,
        LinuxPlayer
    }

    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        internal static LogCallback logCallback;

        //不设置时为运行的平台
        public static RuntimePlatform platform = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static string persistentDataPath = System.IO.Path.GetTempPath();

        public static void RegisterLogCallback(LogCallback handler)
        {
            logCallback = handler;
        }
    }

    public static class Debug
    {
        //不设置时为 true（如编辑器）
        public static bool isDebugBuild = true;

        public static void Log(object message) { send(message, LogType.Log); }
        public static void LogWarning(object message) { send(message, LogType.Warning); }
        public static void LogError(object message) { send(message, LogType.Error); }

        //打印到控制台，再连同当前堆栈交给注册的回调
        static void send(object message, LogType type)
        {
            string condition = message == null ? "Null" : message.ToString();
            Console.WriteLine(condition);
            if (Application.logCallback != null)
                Application.logCallback(condition, new System.Diagnostics.StackTrace(2, true).ToString(), type);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color white { get { return new Color { r = 1, g = 1, b = 1, a = 1 }; } }
    }

    public class Font
    {
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public Font font;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
        //行高跟随字号
        public float lineHeight { get { return fontSize; } }
    }

    public class GUIContent
    {
        public static GUIContent none = new GUIContent();
    }

    //不渲染：只记下最后一次画的位置和文字，每帧开始时清空
    public static class GUI
    {
        public static Rect? boxRect;
        public static Rect? labelRect;
        public static string labelText;

        public static void Box(Rect position, GUIContent content)
        {
            boxRect = position;
        }

        //style 为 null 时即默认样式
        public static void Label(Rect position, string text, GUIStyle style)
        {
            labelRect = position;
            labelText = text;
        }
    }

    //由宿主设置
    public static class Screen
    {
        public static int width;
        public static int height;
    }

    public struct Touch
    {
        public Vector2 position;
        public float deltaTime;
    }

    //由宿主设置；按下和抬起只在本帧有效
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector2 mousePosition;
        public static bool mouseButtonDown;
        public static bool mouseButtonUp;

        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// In this stub only button 0 can report a press or release, unlike Unity, where buttons 1
        /// and 2 also report.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseButtonUp; }
    }

    public class GameObject
    {
        public string name;
        public bool isStatic;

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T();
            component.gameObject = this;
            MonoBehaviour.components.Add(component);
            return component;
        }
    }

    public class MonoBehaviour
    {
        internal static List<MonoBehaviour> components = new List<MonoBehaviour>();
        internal bool started;
        public GameObject gameObject;

        //替身没有场景切换
        public static void DontDestroyOnLoad(GameObject target)
        {
        }
    }

    //宿主用：像引擎一样跑一帧
    public static class Engine
    {
        public static void RunFrame()
        {
            GUI.boxRect = null;
            GUI.labelRect = null;
            GUI.labelText = null;
            foreach (MonoBehaviour component in MonoBehaviour.components.ToArray())
            {
                if (!component.started)
                {
                    component.started = true;
                    call(component, "Start");
                }
                call(component, "Update");
                // OnGUI runs exactly once per frame here, right after Update, while Unity may call
                // it several times a frame, once per GUI event such as layout and repaint.
                call(component, "OnGUI");
            }
            Input.mouseButtonDown = false;
            Input.mouseButtonUp = false;
        }

        static void call(MonoBehaviour component, string name)
        {
            MethodInfo method = component.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                method.Invoke(component, null);
        }
    }
}
