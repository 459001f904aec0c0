/*
 * Static logging front end over Unity's Debug. Each info, infoWarning, infoError or show call
 * turns its arguments into one line, prefixes the caller's file, method and line plus a
 * minutes:seconds:milliseconds stamp, appends it to the bounded ListInfo history and forwards it
 * to the matching Debug method. Init must run first: it sets the debug-build flag that enables
 * caller tracing, the date used in log file names and the on-screen LogScreen object. With
 * WriteLog on, lines are also appended to per-day text files, one per severity. A non-empty
 * whitelist of caller file names suppresses lines from every other file.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class Log
{
    /// <summary>
    /// Warning and error output stay off until these are set, even when IsShow is true; info and
    /// show ignore them.
    /// </summary>
    public static bool ShowLogWarning = false;
    public static bool ShowLogError = false;
    /// <summary>
    /// Default history bound used until Init replaces it; ListInfo is trimmed against it before
    /// each add.
    /// </summary>
    private static int LineCount = 100; //行数
    public static bool IsShow = true; //是否打印log
    public static bool IsTraceInfo = true;//是否显示文件和所在方法
    public static bool IsTime = true;//显示时间
    /// <summary>
    /// Set only by Init on non-mobile platforms; it forms the start of every log file name.
    /// </summary>
    private static string dateTime;//创建文件的时间
    private static bool _writeLog = false;//是否保存log
    /// <summary>
    /// Keys are caller file names without directory or extension, as computed in info; only key
    /// presence is checked, the values are never read.
    /// </summary>
    private static Dictionary<string, bool> whiteDictionary = new Dictionary<string, bool>();//是否打印类
    /// <summary>
    /// Gates caller tracing in info, infoWarning and infoError; it stays false until Init runs.
    /// </summary>
    private static bool isUnityDebugBuild = false;

    /// <summary>
    /// Init reads this once to decide whether to register logCallback, so it must be set before
    /// Init.
    /// </summary>
    public static bool IsDebugListen = false;//开启调试模式

    /// <summary>
    /// One flag per log file kind, each cleared after its first write, so the system-info header
    /// appears once per file kind per run.
    /// </summary>
    static bool isLogTime = true;
    static bool isLogTimeWarning = true;
    static bool isLogTimeError = true;

    /// <summary>
    /// Shared history that LogScreen reads directly; the oldest entry is dropped when the count
    /// passes LineCount.
    /// </summary>
    public static List<string> ListInfo = new List<string>();

    /// <summary>
    /// On iPhone and Android a true value is replaced by false, so file logging only happens on
    /// other platforms.
    /// </summary>
    public static bool WriteLog//保存log
    {
        set
        {
            if (value && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
                _writeLog = value;
            else
                _writeLog = false;
        }
        get { return _writeLog; }
    }



    /// <summary>
    /// Wrap width in narrow-character units used by getLine.
    /// </summary>
    public static int LineLength = 70;
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="lineCount">最大行数</param>
	public static void Init(int lineCount, Font font = null)
    {

        // On mobile without a font the method returns before anything is set: no callback, no
        // LogScreen, and isUnityDebugBuild stays false, which also turns off caller tracing.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (font == null)
            {
                return;
            }
        }
        // Read before registering so the callback follows the real build type; afterwards it is
        // set to true on non-mobile platforms, so editor and desktop always get caller tracing,
        // even in release builds.
        isUnityDebugBuild = Debug.isDebugBuild;

        //注册log回调方法
        if (IsDebugListen || isUnityDebugBuild)
        {
            Application.RegisterLogCallback(logCallback);
        }
        //非手机平台必须为true
        if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
            isUnityDebugBuild = true;

        LineCount = lineCount;
        // LogScreen.Init creates the display object only when IsShow is true and none exists yet.
        LogScreen.Init(font);

        //创建保存log的文件夹
        if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
        {
            // Date only, no time, so every run on the same day appends to the same files.
            dateTime = System.DateTime.Now.Year.ToString() + "年" + System.DateTime.Now.Month.ToString() + "月" + System.DateTime.Now.Day + "日";
            if (!Directory.Exists("c:/UnityLog"))
                Directory.CreateDirectory("c:/UnityLog");
        }
    }

    /// <summary>
    /// Stack text of the last captured error, used to skip repeats.
    /// </summary>
    static string lastStringError;
    /// <summary>
    /// 注册的log回调方法
    /// </summary>
    /// <param name="condition"></param>
    /// <param name="stack"></param>
    /// <param name="type"></param>
    private static void logCallback(string condition, string stack, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error)
        {
            // An error is dropped when its stack text is contained in the previous one, so an
            // exception raised every frame is recorded once; an empty stack matches any earlier
            // stack after the first error.
            if (lastStringError != null && lastStringError.Contains(stack))
            {
                return;
            }
            lastStringError = stack;
            // The message and each stack line become separate ListInfo entries, framed by start
            // and end marker lines.
            string[] logs = (condition + "\n" + stack).Split('\n');//错误信息和堆栈
            if (ListInfo.Count > LineCount)
            {
                ListInfo.RemoveAt(0);
            }
            ListInfo.Add("Error---------Start-------------");
            foreach (string item in logs)
            {
                // Trimming before each line keeps a long stack from pushing the history far past
                // LineCount; the oldest entries go first.
                if (ListInfo.Count > LineCount)
                {
                    ListInfo.RemoveAt(0);
                }
                ListInfo.Add(item);
            }
            ListInfo.Add("Error---------End---------------");
        }
    }

    /// <summary>
    /// 打印log信息
    /// </summary>
    /// <param name="prams">类名，文件名，参数</param>
    public static void info(params object[] prams)
    {
        if (IsShow)
        {
            //把参数转换为字符串
            string[] ss = new string[prams.Length];
            for (int i = 0; i < prams.Length; i++)
            {
                // Null arguments print as Null instead of throwing; for example info("hp", null,
                // 3) gives hp,Null,3.
                if (prams[i] == null)
                    ss[i] = "Null";
                else
                    ss[i] = prams[i].ToString();
            }
            string s = string.Join(",", ss);
            //WP模式下不显示方法名所在类名，所在文件名
            if (IsTraceInfo && isUnityDebugBuild)
            {
                StackTrace st = new StackTrace(true);//建立堆栈跟踪
                // Frame 0 is info itself, so frame 1 is the method that called it; a call through
                // a wrapper reports the wrapper.
                StackFrame sf = st.GetFrame(1);//获取调用这个方法的地址
                // Without debug symbols GetFileName returns null, so the declaring type's name
                // stands in and the reported line number is 0.
                string fileName = sf.GetFileName() ?? sf.GetMethod().DeclaringType.Name + ".cs";//获取文件路径，无调试符号时用类名
                int index = fileName.LastIndexOfAny(new char[] { '\\', '/' });
                fileName = fileName.Substring(index + 1, fileName.LastIndexOf('.') - index - 1);
                s = fileName + "." + sf.GetMethod().Name + "():" + sf.GetFileLineNumber() + "   --> " + s;
                // The whitelist is only checked on this traced path; when tracing is off every
                // call is printed.
                if (whiteDictionary.Count > 0 && !whiteDictionary.ContainsKey(fileName))//如果白名单不是空将不显示没有包括的类
                    return;
            }
            else
                s = "Info   --> " + s;

            if (IsTime)
                s = System.DateTime.Now.ToString("mm:ss:fff") + " - " + s;//显示时间

            // Trimmed before the add, so for LineCount 100 a list of 101 drops its first item and
            // is back to 101 after the add.
            if (ListInfo.Count > LineCount)
                ListInfo.RemoveAt(0);
            // Wrapping happens before storing, so the history and the files both hold the wrapped
            // text.
            s = getLine(s);
            ListInfo.Add(s);
            if (WriteLog)
            {
                write(s);
            }
            Debug.Log(s);

        }
    }

    /// <summary>
    /// Same steps as info, but only when ShowLogWarning is set, written to the warning file and
    /// sent to Debug.LogWarning; untraced lines get the same Info prefix as info.
    /// </summary>
    public static void infoWarning(params object[] prams)
    {
        if (IsShow && ShowLogWarning)
        {
            string[] ss = new string[prams.Length];
            for (int i = 0; i < prams.Length; i++)
            {
                if (prams[i] == null)
                    ss[i] = "Null";
                else
                    ss[i] = prams[i].ToString();
            }
            string s = string.Join(",", ss);
            if (IsTraceInfo && isUnityDebugBuild)
            {
                StackTrace st = new StackTrace(true);//建立堆栈跟踪
                StackFrame sf = st.GetFrame(1);//获取调用这个方法的地址
                string fileName = sf.GetFileName() ?? sf.GetMethod().DeclaringType.Name + ".cs";//获取文件路径，无调试符号时用类名
                int index = fileName.LastIndexOfAny(new char[] { '\\', '/' });
                fileName = fileName.Substring(index + 1, fileName.LastIndexOf('.') - index - 1);
                s = fileName + "." + sf.GetMethod().Name + "():" + sf.GetFileLineNumber() + "   --> " + s;
                if (whiteDictionary.Count > 0 && !whiteDictionary.ContainsKey(fileName))//如果白名单不是空将不显示没有包括的类
                    return;
            }
            else
                s = "Info   --> " + s;

            if (IsTime)
                s = System.DateTime.Now.ToString("mm:ss:fff") + " - " + s;//显示时间

            if (ListInfo.Count > LineCount)
                ListInfo.RemoveAt(0);
            s = getLine(s);
            ListInfo.Add(s);
            if (WriteLog)
            {
                writeWarning(s);
            }
            Debug.LogWarning(s);
        }
    }

    /// <summary>
    /// Same steps as info, gated by ShowLogError, written to the error file and sent to
    /// Debug.LogError; when logCallback is registered, Unity's callback then also records the
    /// message with its stack.
    /// </summary>
    public static void infoError(params object[] prams)
    {
        if (IsShow && ShowLogError)
        {
            string[] ss = new string[prams.Length];
            for (int i = 0; i < prams.Length; i++)
            {
                if (prams[i] == null)
                    ss[i] = "Null";
                else
                    ss[i] = prams[i].ToString();
            }
            string s = string.Join(",", ss);
            if (IsTraceInfo && isUnityDebugBuild)
            {
                StackTrace st = new StackTrace(true);//建立堆栈跟踪
                StackFrame sf = st.GetFrame(1);//获取调用这个方法的地址
                string fileName = sf.GetFileName() ?? sf.GetMethod().DeclaringType.Name + ".cs";//获取文件路径，无调试符号时用类名
                int index = fileName.LastIndexOfAny(new char[] { '\\', '/' });
                fileName = fileName.Substring(index + 1, fileName.LastIndexOf('.') - index - 1);
                s = fileName + "." + sf.GetMethod().Name + "():" + sf.GetFileLineNumber() + "   --> " + s;
                if (whiteDictionary.Count > 0 && !whiteDictionary.ContainsKey(fileName))//如果白名单不是空将不显示没有包括的类
                    return;
            }
            else
                s = "Info   --> " + s;

            if (IsTime)
                s = System.DateTime.Now.ToString("mm:ss:fff") + " - " + s;//显示时间

            if (ListInfo.Count > LineCount)
                ListInfo.RemoveAt(0);
            s = getLine(s);
            ListInfo.Add(s);
            if (WriteLog)
            {
                writeError(s);
            }
            Debug.LogError(s);
        }
    }
    /// <summary>
    /// 打印log信息
    /// </summary>
    /// <param name="str">log内容</param>
    /// <param name="target">标签</param>
    public static void show(string str, string target = "Common")
    {
        if (IsShow)
        {
            // The tag goes first and caller and time are prepended in front of it, giving time -
            // File.Method():line   --> Tag -->  text.
            str = target + " -->  " + str;
            //手机平台下不显示方法名所在类名，所在文件名
            if (IsTraceInfo && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
            {
				// Unlike info, tracing here depends on the platform rather than isUnityDebugBuild,
				// so on desktop it works even before Init.
				StackTrace st = new StackTrace(true);//建立堆栈跟踪
				StackFrame sf = st.GetFrame(1);//获取调用这个方法的地址
				string fileName = sf.GetFileName() ?? sf.GetMethod().DeclaringType.Name + ".cs";//获取文件路径，无调试符号时用类名
                int index = fileName.LastIndexOfAny(new char[] { '\\', '/' });
                fileName = fileName.Substring(index + 1, fileName.LastIndexOf('.') - index - 1);
                str = fileName + "." + sf.GetMethod().Name + "():" + sf.GetFileLineNumber() + "   --> " + str;
                if (whiteDictionary.Count > 0 && !whiteDictionary.ContainsKey(fileName))//如果白名单不是空将不显示没有包括的类
                    return;
            }

            if (IsTime)
                str = System.DateTime.Now.ToString("mm:ss:fff") + " - " + str;//显示时间

            // This path never calls getLine, so show lines are stored unwrapped.
            if (ListInfo.Count > LineCount)
                ListInfo.RemoveAt(0);
            ListInfo.Add(str);
            if (WriteLog)
            {
                write(str);
            }
            Debug.Log(str);

        }
    }


    /// <summary>
    /// 写log文件
    /// </summary>
    /// <param name="str">log</param>
    static void write(string str)
    {
        // Each call opens the file for appending as UTF-8 and closes it at the end, so nothing
        // stays open between calls and all runs on one day share a file.
        StreamWriter sw = null;
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            sw = new StreamWriter(Application.persistentDataPath + "/" + dateTime + "-Log.txt", true, System.Text.Encoding.UTF8);
        else
            sw = new StreamWriter("c:/UnityLog/" + dateTime + "-Log.txt", true, System.Text.Encoding.UTF8);
        if (isLogTime)
        {
            LogSystemInfo(sw);
            isLogTime = false;
        }
        sw.WriteLine(str);
        sw.Flush();
        sw.Close();
    }

    /// <summary>
    /// Same as write, but targets the error file with its own header flag.
    /// </summary>
    static void writeError(string str)
    {
        StreamWriter sw = null;
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            sw = new StreamWriter(Application.persistentDataPath + "/" + dateTime + "-LogError.txt", true, System.Text.Encoding.UTF8);
        else
            sw = new StreamWriter("c:/UnityLog/" + dateTime + "-LogError.txt", true, System.Text.Encoding.UTF8);
        if (isLogTimeError)
        {
            LogSystemInfo(sw);
            isLogTimeError = false;
        }
        sw.WriteLine(str);
        sw.Flush();
        sw.Close();
    }

    /// <summary>
    /// Same as write, but targets the warning file with its own header flag.
    /// </summary>
    static void writeWarning(string str)
    {
        StreamWriter sw = null;
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            sw = new StreamWriter(Application.persistentDataPath + "/" + dateTime + "-LogWarning.txt", true, System.Text.Encoding.UTF8);
        else
            sw = new StreamWriter("c:/UnityLog/" + dateTime + "-LogWarning.txt", true, System.Text.Encoding.UTF8);
        if (isLogTimeWarning)
        {
            LogSystemInfo(sw);
            isLogTimeWarning = false;
        }
        sw.WriteLine(str);
        sw.Flush();
        sw.Close();
    }

    /// <summary>
    /// 写系统信息
    /// </summary>
    /// <param name="sw">StreamWriter.</param>
    static void LogSystemInfo(StreamWriter sw)
    {
        // Blank lines and a star rule set this run's block apart from earlier runs appended to the
        // same file.
        sw.WriteLine();
        sw.WriteLine();
        sw.WriteLine();
        sw.WriteLine();
        sw.WriteLine();
        sw.WriteLine();
        sw.WriteLine("*********************************************************************************************************");
        sw.WriteLine();
        sw.WriteLine("By " + System.Environment.UserName);
        sw.WriteLine();
        System.DateTime t = System.DateTime.Now;
        sw.WriteLine(t.Year.ToString() + "年" + t.Month.ToString() + "月" + t.Day + "日  " + t.Hour.ToString() + ":" + t.Minute.ToString() + ":" + t.Second.ToString());
        sw.WriteLine();
        sw.WriteLine("机器名:  " + System.Environment.MachineName);
        sw.WriteLine("处理器数量:" + System.Environment.ProcessorCount);
        sw.WriteLine("操作系统版本:" + System.Environment.OSVersion);
        sw.WriteLine("公共语言运行时版本(CLR):" + System.Environment.Version);
        sw.WriteLine("*********************************************************************************************************");
        sw.WriteLine();
        sw.WriteLine();
    }

    /// <summary>
    /// 打印该类
    /// </summary>
    /// <param name="className"></param>
    public static void WhiteListAdd(string className)
    {
        // Adding a name that is already present does nothing; once any name is added, traced calls
        // log only from those files.
        if (!whiteDictionary.ContainsKey(className))
            whiteDictionary.Add(className, true);
    }
    /// <summary>
    /// 从白名单移除该类
    /// </summary>
    public static void WhiteListRemove(string className)
    {
        if (whiteDictionary.ContainsKey(className))
            whiteDictionary.Remove(className);
    }
    /// <summary>
    /// 清空白名单
    /// </summary>
    public static void WhiteListClear()
    {
        // An empty whitelist means no filtering.
        whiteDictionary.Clear();
    }

    /// <summary>
    /// 把整句分成多行显示
    /// </summary>
    /// <param name="str">Log</param>
    /// <returns>带有换行符的</returns>
    private static string getLine(string str)
    {
        // Windows editor and player get the text unchanged; elsewhere a newline is inserted each
        // time the counted width reaches LineLength.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            return str;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        int len = 0;
        for (int index = 0; index < str.Length; index++)
        {
            char s = str[index];
            sb.Append(s);
            // Existing newlines restart the count, so the width is measured per visual line.
            if (s == '\n')
                len = 0;
            else
            {
                // Characters above 255, such as CJK, count double: with LineLength 70, 35 of them
                // fill a line, and one at width 69 takes it to 71, which also breaks.
                if (s > 255)
                    len = len + 2;
                else
                    len++;
            }
            if (len >= LineLength)
            {
                len = 0;
                sb.Append("\n");
            }

        }

        return sb.ToString();
    }
}
