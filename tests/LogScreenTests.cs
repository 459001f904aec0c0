/*
 * Exercises the log overlay by feeding fake touches and mouse presses through the UnityEngine stub
 * and reading what GUI recorded in the last frame. gesture turns a two-finger move into a run of
 * frames and ends with an empty-touch frame. swipe makes that gesture fast and vertical. drag
 * presses, moves and releases the mouse over three frames. The tests share Log's static state, so
 * each one starts from the constructor's reset.
 */
using UnityEngine;
using Xunit;

//Log.Init 只建一个 LogScreen：每个测试前先关闭界面并解锁
public class LogScreenTests
{
    public LogScreenTests()
    {
        Screen.width = 800;
        Screen.height = 600;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Log.IsTime = false;
        Log.IsTraceInfo = false;
        Log.Init(100);
        swipe(400);
        drag(100, 300, 300);
        Log.ListInfo.Clear();
    }

    static Touch touch(float x, float y, float deltaTime)
    {
        return new Touch { position = new Vector2(x, y), deltaTime = deltaTime };
    }

    //两指按下 frames 帧（每帧 deltaTime 秒），一起移动 move，然后抬起；y 向上为正
    static void gesture(float x, float y0, float y1, float move, int frames, float deltaTime)
    {
        for (int i = 0; i < frames; i++)
        {
            // d spreads move evenly from 0 at the first frame to the full move at the last; with 5
            // frames and a move of 400, d runs 0, 100, 200, 300, 400.
            float d = move * i / (frames - 1);
            Input.touches = new Touch[] { touch(x, y0 + d, deltaTime), touch(x + 20, y1 + d, deltaTime) };
            Engine.RunFrame();
        }
        Input.touches = new Touch[0];
        Engine.RunFrame();
    }

    //快速滑动：负数向下
    static void swipe(float move)
    {
        // Upward swipes start at y 100 and downward ones at y 500, so either way the touches stay
        // between 100 and 500 on the 600-high screen.
        float y = move < 0 ? 500 : 100;
        gesture(100, y, y, move, 5, 0.05f);
    }

    //鼠标在 x 处从 y 按下，拖到 toY 抬起
    static void drag(float x, float y, float toY)
    {
        Input.mousePosition = new Vector2(x, y);
        Input.mouseButtonDown = true;
        Engine.RunFrame();
        Input.mousePosition = new Vector2(x, toY);
        Engine.RunFrame();
        Input.mouseButtonUp = true;
        Engine.RunFrame();
    }

    [Fact]
    public void SwipeDownOpensOverlayWithLastScreenful()
    {
        for (int i = 0; i < 50; i++)
            Log.info(i);
        Engine.RunFrame();
        Assert.Null(GUI.labelText);
        swipe(-400);
        Assert.Equal(new Rect(1, 1, 798, 598), GUI.boxRect);
        // With 16-pixel lines a 600-high screen shows 600 / 16 + 1 = 38 lines, so the label must
        // hold entries 12 to 49.
        int lines = Screen.height / 16 + 1;
        Assert.Equal(string.Join("\n", Log.ListInfo.GetRange(50 - lines, lines)), GUI.labelText);
    }

    [Fact]
    public void LongPressAtLeftEdgeTogglesAndSwipeUpHides()
    {
        // Holding still for six frames of 0.1 s at x 400 changes nothing, while the same hold at x
        // 50, near the left edge, opens the overlay and then closes it.
        gesture(400, 500, 100, 0, 6, 0.1f);
        Assert.Null(GUI.labelText);
        gesture(50, 500, 100, 0, 6, 0.1f);
        Assert.NotNull(GUI.labelText);
        gesture(50, 500, 100, 0, 6, 0.1f);
        Assert.Null(GUI.labelText);
        swipe(-400);
        swipe(400);
        Assert.Null(GUI.labelText);
    }

    [Fact]
    public void ClickOnRightHalfLocksAndDragOnLeftScrolls()
    {
        for (int i = 0; i < 50; i++)
            Log.info(i);
        swipe(-400);
        drag(700, 300, 300);
        string locked = GUI.labelText;
        Log.info("new");
        Engine.RunFrame();
        Assert.Equal(locked, GUI.labelText);
        // Dragging up 80 pixels, five lines of 16, scrolls back five lines, so the locked view of
        // entries 12..49 becomes 7..44.
        drag(100, 300, 300 - 16 * 5);
        Assert.StartsWith("Info   --> 7\n", GUI.labelText);
        Assert.EndsWith("\nInfo   --> 44", GUI.labelText);
        drag(700, 300, 300);
        Assert.EndsWith("\nInfo   --> new", GUI.labelText);
    }
}
