// 示例：扮演游戏和引擎（替身）的角色
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;

class Program
{
    static void Main()
    {
        Screen.width = 800;
        Screen.height = 600;
        // Log.Init(100) sets 100 as the line count. LogTests expects ListInfo to keep at most that
        // count plus one lines, and expects Init to create the LogSystem overlay object.
        Log.Init(100);
        Log.WriteLog = true;
        Log.ShowLogWarning = true;
        Log.ShowLogError = true;

        Log.info(1, "two", null);
        Log.show("connected", "Net");
        Log.infoWarning("low memory");
        Log.infoError("save failed");
        Debug.LogError("engine error");

        //两指快速下滑，打开日志界面
        for (int y = 500; y >= 100; y -= 100)
        {
            // Two fingers 200 pixels apart move down together by 100 pixels a frame over five
            // frames (y 500, 400, 300, 200, 100), and each frame reports 0.05 seconds.
            Input.touches = new Touch[] { new Touch { position = new Vector2(100, y), deltaTime = 0.05f }, new Touch { position = new Vector2(300, y), deltaTime = 0.05f } };
            Engine.RunFrame();
        }
        // The empty touch array is the release, and one more frame lets the gesture finish.
        Input.touches = new Touch[0];
        Engine.RunFrame();

        Console.WriteLine("---- overlay ----");
        // labelText holds the label drawn in the last frame, so this prints null if the overlay
        // did not open.
        Console.WriteLine(GUI.labelText);
    }
}
