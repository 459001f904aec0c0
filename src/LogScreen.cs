/*
 * Full-screen overlay of the newest Log.ListInfo lines. Init creates one persistent LogSystem
 * object carrying this component, Update turns two-finger gestures and mouse clicks into the
 * isShow and isLock state, and OnGUI draws the text. While unlocked the view follows the newest
 * entries each frame; locking copies ListInfo into a snapshot that mouse drags on the left half
 * scroll through. Pixel distances become line counts through fontHeight, so the visible rows are
 * Screen.height / fontHeight.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LogScreen : MonoBehaviour
{
    /// <summary>
    /// Created only when Init gets a font; Start reads its line height.
    /// </summary>
    static GUIStyle gui; //GUI的样式
    public static GameObject game; //自身对象
    int fontHeight = 16;
    /// <summary>
    /// Per finger: [i,0] start y, [i,1] accumulated touch deltaTime, [i,2] latest y; index 0 and 1
    /// are the first and second touch.
    /// </summary>
    float[,] touchDown = new float[2, 3];
    Vector2[] touchPosition = new Vector2[2];
    public static void Init(Font font)
    {
        // While game is set, repeat calls create no second object.
        if (Log.IsShow && game == null)
        {
            if (font != null)
            {
                gui = new GUIStyle();
                gui.font = font;
                // Font size follows screen height: 900 pixels gives 20.
                gui.fontSize = Screen.height / 45;
                gui.normal = new GUIStyleState();
                gui.normal.textColor = Color.white;
            }
            game = new GameObject();
            game.name = "LogSystem";
            game.AddComponent<LogScreen>();
            game.isStatic = true;
        }
    }

    void Start()
    {
        // Keeps the overlay across scene loads.
        DontDestroyOnLoad(this.gameObject);
        if (gui != null)
            fontHeight = (int)gui.lineHeight + 1;

    }
    //鼠标点击的状态
    bool mouseDown = false;
    //展示状态
    bool isShow = false;
    //最后一次鼠标位置
    Vector2 lastPoint;
    //鼠标点击计时
    long time;
    //锁定状态
    bool isLock = false;
    //锁定状态下的字符组
    string[] list;
    //鼠标滚动
    int scroll = 0;

    bool isDown = false;

    //展示的字符串
    string logString;
    void Update()
    {

        if (Input.touchCount == 2)
        {
            // Start heights are taken only on the first frame of a two-finger touch; hold time and
            // latest positions update every frame.
            if (!isDown)
            {
                isDown = true;
                touchDown[0, 0] = Input.GetTouch(0).position.y;
                touchDown[1, 0] = Input.GetTouch(1).position.y;
            }
            touchDown[0, 1] += Input.GetTouch(0).deltaTime;
            touchDown[1, 1] += Input.GetTouch(1).deltaTime;

            touchDown[0, 2] = Input.GetTouch(0).position.y;
            touchDown[1, 2] = Input.GetTouch(1).position.y;
            touchPosition[0] = Input.GetTouch(0).position;
            touchPosition[1] = Input.GetTouch(1).position;
        }
        if (Input.touchCount == 0 && isDown)
        {
            // Long-hold toggle: both fingers held over 0.5 s, the first starting in the top 40% of
            // the screen (touch y grows upward), the second in the bottom 40%, both last seen in
            // the left 20%.
            if (touchDown[0, 1] > 0.5f && touchDown[1, 1] > 0.5f && touchDown[0, 0] > Screen.height - Screen.height * 0.4 && touchDown[1, 0] < Screen.height * 0.4 && touchPosition[0].x < Screen.width * 0.2 && touchPosition[1].x < Screen.width * 0.2)
            {
                isShow = !isShow;
                touchDown[0, 0] = 0;
                touchDown[0, 1] = 0;
                touchDown[1, 0] = 0;
                touchDown[1, 1] = 0;
            }
            isDown = false;
            // Otherwise a quick swipe under 0.3 s by both fingers: both moving down by over 40% of
            // the height open the view and both moving up close it; on a 1000-pixel screen each
            // finger must travel over 400 pixels.
            if (touchDown[0, 1] > 0.3 || touchDown[1, 1] > 0.3 || touchDown[0, 0] == 0 || touchDown[1, 0] == 0)
            {
                touchDown[0, 0] = 0;
                touchDown[0, 1] = 0;
                touchDown[1, 0] = 0;
                touchDown[1, 1] = 0;
            }
            else if (touchDown[0, 1] < 0.3 && touchDown[1, 1] < 0.3)
            {
                if (touchDown[0, 0] - touchDown[0, 2] > Screen.height * 0.4 && touchDown[1, 0] - touchDown[1, 2] > Screen.height * 0.4)
                {
                    isShow = true;
                }
                else if (touchDown[0, 0] - touchDown[0, 2] < -Screen.height * 0.4 && touchDown[1, 0] - touchDown[1, 2] < -Screen.height * 0.4)
                {
                    isShow = false;
                }
                touchDown[0, 0] = 0;
                touchDown[0, 1] = 0;
                touchDown[1, 0] = 0;
                touchDown[1, 1] = 0;

            }
        }
        if (Input.touchCount == 0)
        {
            isDown = false;
            // Runs on every frame with no touches and clears leftover touch data when a hold time
            // passed 0.3 s or a start height is 0.
            if (touchDown[0, 1] > 0.3 || touchDown[1, 1] > 0.3 || touchDown[0, 0] == 0 || touchDown[1, 0] == 0)
            {
                touchDown[0, 0] = 0;
                touchDown[0, 1] = 0;
                touchDown[1, 0] = 0;
                touchDown[1, 1] = 0;
            }
            else if (touchDown[0, 1] < 0.3 && touchDown[1, 1] < 0.3)
            {
                if (touchDown[0, 0] < -Screen.height * 0.4 && touchDown[1, 0] < -Screen.height * 0.4)
                {
                    isShow = true;
                }
                else if (touchDown[0, 0] > Screen.height * 0.4 && touchDown[1, 0] > Screen.height * 0.4)
                {
                    isShow = false;
                }
                touchDown[0, 0] = 0;
                touchDown[0, 1] = 0;
                touchDown[1, 0] = 0;
                touchDown[1, 1] = 0;

            }
        }
        //鼠标事件
        if (Input.GetMouseButtonDown(0) && !mouseDown)
        {
            mouseDown = true;
            lastPoint = Input.mousePosition;//开始鼠标位置
            time = System.DateTime.Now.Ticks;

        }
        //当是锁定状态并且鼠标按下，并且鼠标x坐标小于屏幕的1/2（表示操作的是log界面）
        if (mouseDown && isLock && Input.mousePosition.x < Screen.width / 2)
        {
            //相对开始移动的距离
            int distance = (int)(lastPoint.y - Input.mousePosition.y) / fontHeight;
            //算上鼠标滚动的距离
            distance = distance + scroll;
            //获取展示的字符串
            List<string> str = new List<string>();
            // Live scroll: the drag in lines (dragging down is positive, since mouse y grows
            // upward) plus the kept scroll moves the window toward older lines; with 200 snapshot
            // lines, 50 rows (800 / 16) and distance 10, i runs from 139 to 189.
            for (int i = Math.Max(list.Length - 1 - distance - Screen.height / fontHeight, 0); i < Math.Max(list.Length - distance, Screen.height / fontHeight + 1) && i < list.Length; i++)
            {
                str.Add(list[i]);
            }
            logString = string.Join("\n", str.ToArray());
        }

        if (Input.GetMouseButtonUp(0))
        {
            mouseDown = false;
            if (isShow)
            {
                // A click released on the right half toggles the lock; locking copies ListInfo so
                // new logs don't shift the view, and unlocking resets the scroll.
                if (Input.mousePosition.x > Screen.width / 2)
                {
                    isLock = !isLock;
                    if (isLock)
                    {
                        list = new string[Log.ListInfo.Count];
                        Log.ListInfo.CopyTo(list);

                    }
                    else
                        scroll = 0;
                }
                else
                {
                    if (isLock)
                    {
                        // Releasing on the left half while locked keeps the drag as the new scroll
                        // offset.
                        int distance = (int)(lastPoint.y - Input.mousePosition.y) / fontHeight;
                        scroll = scroll + distance;
                    }
                }
            }
            else
            {
                // Releasing while hidden clears the lock.
                isLock = false;
            }

        }
    }

    void OnGUI()
    {
        // 展示的框
        if (isShow)
        {
            if (!isLock)
            {
                // The unlocked view shows the last rows + 1 entries; with 30 entries and 50 rows,
                // all 30 are shown.
                int distance = Screen.height / fontHeight;
                List<string> str = new List<string>();
                for (int i = Math.Max(Log.ListInfo.Count - 1 - distance, 0); i < Log.ListInfo.Count; i++)
                {
                    str.Add(Log.ListInfo[i]);
                }
                logString = string.Join("\n", str.ToArray());
            }

            GUI.Box(new Rect(1, 1, Screen.width - 2, Screen.height - 2), GUIContent.none);
            GUI.Label(new Rect(5, 1, Screen.width - 10, Screen.height - 2), logString, gui);
        }

    }
}
