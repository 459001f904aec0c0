/*
 * Checks Log's line format, its filters, its file writing and its capture of engine errors, all
 * through the UnityEngine stub. The constructor resets every static setting these tests touch and
 * calls Log.Init(100) before clearing ListInfo, because the tests run one after another against
 * shared state. listen swaps in a callback that records each type and text handed to Debug.
 * assertLine checks the time, caller and text layout of one line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Debug = UnityEngine.Debug;

//Log 的状态是静态的：测试逐个运行，每个测试前重新设置
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LogTests
{
    const string errorStart = "Error---------Start-------------";
    /// <summary>
    /// seen gathers the type:condition strings from listen's callback, such as "Log:" followed by
    /// the logged line.
    /// </summary>
    List<string> seen = new List<string>();

    public LogTests()
    {
        Application.platform = RuntimePlatform.LinuxPlayer;
        Log.IsTime = true;
        Log.IsTraceInfo = true;
        Log.ShowLogWarning = false;
        Log.ShowLogError = false;
        Log.LineLength = 1000;
        Log.WhiteListClear();
        Log.Init(100);
        Log.ListInfo.Clear();
    }

    //记下交给 Debug 的内容（取代 Log 的回调）
    void listen()
    {
        // Registering replaces any callback set before, including one set up by Log.Init.
        Application.RegisterLogCallback((condition, stack, type) => seen.Add(type + ":" + condition));
    }

    //时间 - 文件.方法():行   --> 内容
    static void assertLine(string method, string text, string line)
    {
        // The pattern wants two digits, two digits and three digits separated by colons, then the
        // test class and method, a line number, three spaces and the arrow, e.g. 12:34:567 -
        // LogTests.X():42   --> 1,two,Null.
        Assert.Matches(@"^\d\d:\d\d:\d\d\d - LogTests\." + method + @"\(\):\d+   --> " + Regex.Escape(text) + "$", line);
    }

    [Fact]
    public void InitMakesLogSystemFolderAndCaptureInDebugBuild()
    {
        if (Directory.Exists("c:/UnityLog"))
            Directory.Delete("c:/UnityLog", true);
        // With no callback and no debug build, the first Init leaves engine errors uncaptured, and
        // IsDebugListen then makes the second Init capture them anyway.
        Application.RegisterLogCallback(null);
        Debug.isDebugBuild = false;
        try
        {
            Log.Init(100);
            Debug.LogError("not captured");
            Assert.Empty(Log.ListInfo);
            Log.IsDebugListen = true;
            Log.Init(100);
            Debug.LogError("captured");
            Assert.Equal(errorStart, Log.ListInfo[0]);
        }
        finally
        {
            // Restores the stub's default so later tests see a debug build again.
            Debug.isDebugBuild = true;
            Log.IsDebugListen = false;
        }
        Assert.Equal("LogSystem", LogScreen.game.name);
        Assert.True(Directory.Exists("c:/UnityLog"));
    }

    [Fact]
    public void InfoLogsTimeTraceAndValues()
    {
        listen();
        Log.info(1, "two", null);
        // Values are joined by commas, and a null argument shows as Null.
        assertLine(nameof(InfoLogsTimeTraceAndValues), "1,two,Null", Log.ListInfo[0]);
        // The same formatted line is passed on to Debug.Log, so the callback sees it with type
        // Log.
        Assert.Equal(new[] { "Log:" + Log.ListInfo[0] }, seen);
    }

    [Fact]
    public void WarningAndErrorLogOnlyWhileTheirFlagIsOn()
    {
        listen();
        Log.infoWarning("w");
        Log.infoError("e");
        // With both flags off, warnings and errors reach neither ListInfo nor Debug.
        Assert.Empty(Log.ListInfo);
        Assert.Empty(seen);
        Log.ShowLogWarning = true;
        Log.ShowLogError = true;
        Log.infoWarning("w");
        Log.infoError("e");
        assertLine(nameof(WarningAndErrorLogOnlyWhileTheirFlagIsOn), "w", Log.ListInfo[0]);
        assertLine(nameof(WarningAndErrorLogOnlyWhileTheirFlagIsOn), "e", Log.ListInfo[1]);
        Assert.Equal(new[] { "Warning:" + Log.ListInfo[0], "Error:" + Log.ListInfo[1] }, seen);
    }

    [Fact]
    public void ShowLogsTagAndText()
    {
        Log.show("connected", "Net");
        // The tag comes first, then the arrow with two spaces after it, then the text.
        assertLine(nameof(ShowLogsTagAndText), "Net -->  connected", Log.ListInfo[0]);
    }

    [Fact]
    public void CallerWithoutFileNameStillLogs()
    {
        //经反射调用：调用者没有文件名（如无调试符号的版本）
        listen();
        Log.ShowLogWarning = true;
        Log.ShowLogError = true;
        foreach (string name in new[] { "info", "infoWarning", "infoError" })
            typeof(Log).GetMethod(name).Invoke(null, new object[] { new object[] { name } });
        typeof(Log).GetMethod("show").Invoke(null, new object[] { "show", "Common" });
        Assert.Equal(new[] { "info", "infoWarning", "infoError", "show" }, Log.ListInfo.ConvertAll(line => line.Substring(line.LastIndexOf(' ') + 1)));
    }

    [Fact]
    public void WriteLogAppendsEachKindToItsDatedFile()
    {
        DateTime d = DateTime.Now;
        // The files sit under c:/UnityLog, named by year, month and day plus a suffix for each
        // kind; info and show share -Log.txt.
        string file = "c:/UnityLog/" + d.Year + "年" + d.Month + "月" + d.Day + "日";
        string[] kinds = { "-Log.txt", "-LogWarning.txt", "-LogError.txt" };
        foreach (string kind in kinds)
            File.Delete(file + kind);
        Log.ShowLogWarning = true;
        Log.ShowLogError = true;
        Log.WriteLog = true;
        try
        {
            Log.info("a");
            Log.show("b");
            Log.infoWarning("w");
            Log.infoError("e");
        }
        finally
        {
            Log.WriteLog = false;
        }
        // show writes to the same file as info, so the first expected block is both lines joined
        // by a newline.
        string[] lines = { Log.ListInfo[0] + "\n" + Log.ListInfo[1], Log.ListInfo[2], Log.ListInfo[3] };
        for (int i = 0; i < kinds.Length; i++)
        {
            string text = File.ReadAllText(file + kinds[i]).Replace(Environment.NewLine, "\n");
            // A freshly written file must start with six blank lines and a row of asterisks
            // holding exactly one 机器名 header, then three blank lines before the entries.
            Assert.Single(Regex.Matches(text, "机器名"));
            Assert.StartsWith("\n\n\n\n\n\n*****", text);
            Assert.EndsWith("*****\n\n\n" + lines[i] + "\n", text);
        }
    }

    [Fact]
    public void WhiteListLogsOnlyListedFiles()
    {
        Log.WhiteListAdd("LogTests");
        Log.info("own");
        Log.WhiteListRemove("LogTests");
        Log.WhiteListAdd("Player");
        Log.info("other");
        Log.show("other");
        Log.WhiteListRemove("Player");
        Log.info("removed");
        Log.WhiteListAdd("Player");
        Log.WhiteListClear();
        Log.info("cleared");
        // A non-empty white list lets only the listed files log: calls from LogTests pass while it
        // is listed and are dropped while only Player is, and removing or clearing the list lets
        // everything log again.
        Assert.Equal(new[] { "own", "removed", "cleared" }, Log.ListInfo.ConvertAll(line => line.Substring(line.LastIndexOf(' ') + 1)));
    }

    [Fact]
    public void EngineErrorsAreCapturedOncePerStack()
    {
        Log.Init(1000);
        // Both loop passes log from the same call site and stack, so they give one block, while
        // the call below comes from another line and gives a second, for two start markers in all.
        for (int i = 0; i < 2; i++)
            Debug.LogError("boom");
        Debug.LogError("boom");
        List<string> list = Log.ListInfo;
        Assert.Equal(2, list.FindAll(line => line == errorStart).Count);
        // A captured block holds the start marker, the message, a stack naming this test, and
        // finally an end marker.
        Assert.Equal(errorStart, list[0]);
        Assert.Equal("boom", list[1]);
        Assert.Contains("LogTests." + nameof(EngineErrorsAreCapturedOncePerStack), list[2]);
        Assert.Equal("Error---------End---------------", list[list.Count - 1]);
    }

    //宽字符占两列
    static int width(string line)
    {
        int w = 0;
        foreach (char c in line)
            w += c > 255 ? 2 : 1;
        return w;
    }

    [Fact]
    public void LongLinesWrapExceptOnWindows()
    {
        Log.IsTime = false;
        Log.IsTraceInfo = false;
        // With LineLength 70, the 11-column prefix plus 120 columns must break into pieces of at
        // most 71 columns that join back into the original line.
        Log.LineLength = 70;
        Log.info(new string('中', 60));
        string[] pieces = Log.ListInfo[0].Split('\n');
        Assert.True(pieces.Length > 1);
        Assert.All(pieces, piece => Assert.InRange(width(piece), 0, 71));
        Assert.Equal("Info   --> " + new string('中', 60), string.Join("", pieces));
        // On both Windows platforms the same long line must stay whole and unchanged.
        Application.platform = RuntimePlatform.WindowsEditor;
        Log.info(new string('中', 60));
        Application.platform = RuntimePlatform.WindowsPlayer;
        Log.info(new string('中', 60));
        Assert.Equal("Info   --> " + new string('中', 60), Log.ListInfo[2]);
        Assert.Equal(Log.ListInfo[1], Log.ListInfo[2]);
    }

    [Fact]
    public void ListInfoHoldsAtMostLineCountPlusOne()
    {
        // Init(5) keeps six lines, so after logging 0 to 9 the last of them is 9.
        Log.Init(5);
        for (int i = 0; i < 10; i++)
            Log.info(i);
        Assert.Equal(6, Log.ListInfo.Count);
        Assert.EndsWith("--> 9", Log.ListInfo[5]);
    }

    [Fact]
    public void AndroidWritesNoFileAndWithoutFontSetsNothingUp()
    {
        Application.platform = RuntimePlatform.Android;
        // On Android, setting WriteLog to true has no effect, and it reads back false.
        Log.WriteLog = true;
        Assert.False(Log.WriteLog);
        GameObject game = LogScreen.game;
        // With LogScreen.game null, Init on Android leaves it null and captures no engine errors;
        // the saved object is put back afterwards.
        LogScreen.game = null;
        Application.RegisterLogCallback(null);
        try
        {
            Log.Init(100);
            Assert.Null(LogScreen.game);
            Debug.LogError("boom");
            Assert.Empty(Log.ListInfo);
        }
        finally
        {
            LogScreen.game = game;
        }
    }
}
