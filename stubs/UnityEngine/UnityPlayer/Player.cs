// Stand-in for the Unity player: runs frames on the simulated clock, registers and loads scenes, resets the world.
using System;
using UnityEngine;

namespace UnityPlayer
{
    public static partial class Player
    {
        public static void Frame() => World.Frame();

        // Runs frames for that many seconds of unscaled time, so it also ends while Time.timeScale is 0.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.Step - 1e-3);
            for (int i = 0; i < frames; i++)
            {
                World.Frame();
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!World.SceneBuilds.ContainsKey(name))
            {
                World.SceneNames.Add(name);
            }
            World.SceneBuilds[name] = build;
        }

        public static void Reset()
        {
            World.Reset();
            Assets.Clear();
            OpenedUrls.Clear();
            Application.Reset();
            QuitRequested = false;
            _quitSent = false;
            Input.Press(KeyCode.None);
            UnityEngine.Random.InitState(0);
        }
    }
}
