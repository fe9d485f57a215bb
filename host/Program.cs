// The start: does the engine's part and no more. It registers the scene builders, loads the first scene and runs
// frames in real time (60 a second). Standard input, a line at a time between frames: "key NAME [SECONDS]" presses
// a key for one frame or holds it that long; "key NAME down" holds it, while the next lines go on, until "key NAME
// up"; "pad NAME" attaches a game pad of that name ("pad" alone detaches it) and "button CONTROL [SECONDS|down|up]"
// presses one of its controls as "key" does; "pointer PATH" moves the pointer over the object at that hierarchy path
// ("pointer" alone moves it off); any other line goes to the in-game terminal. End of input or
// Application.Quit ends the program with exit code 0.
using System;
using System.Collections.Concurrent;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Threading;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        public const float FrameTime = 1f / 60f;

        public static int Main()
        {
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            Scenes.Register();
            SceneManager.LoadScene(Scenes.First);
            var input = new HostInput();
            var clock = Stopwatch.StartNew();
            double due = 0;
            while (!Application.QuitRequested)
            {
                while (input.Ready && lines.TryTake(out string line)) input.Take(line);
                if (input.Ready && lines.IsCompleted) break;
                // As in Unity, a target frame rate set by the game paces the frames.
                float dt = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : FrameTime;
                Engine.Frame(dt);
                input.AfterFrame(dt);
                due += dt;
                int wait = (int)(due * 1000 - clock.ElapsedMilliseconds);
                if (wait > 0) Thread.Sleep(wait);
            }
            return 0;
        }
    }

    /// <summary>Turns input lines into key and game pad presses and terminal lines. A press holds the next lines back
    /// until it is released and a frame has seen it up, so a script's keys and commands keep their order.</summary>
    public class HostInput
    {
        Action<bool> held_;
        float hold_left_;
        bool releasing_;

        public bool Ready => held_ == null && !releasing_;

        public void Take(string line)
        {
            string[] parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return;
            if (parts[0] == "key" && parts.Length >= 2)
            {
                if (!Enum.TryParse(parts[1], true, out KeyCode key))
                {
                    Debug.LogError("Unknown key: " + parts[1]);
                    return;
                }
                Press(parts, held => Input.SetKey(key, held));
                return;
            }
            if (parts[0] == "pad")
            {
                if (parts.Length > 1) InputManager.AttachDevice(new InputDevice(string.Join(" ", parts, 1, parts.Length - 1)));
                else InputManager.DetachDevice(InputManager.ActiveDevice);
                return;
            }
            if (parts[0] == "button" && parts.Length >= 2)
            {
                InputDevice pad = InputManager.ActiveDevice;
                if (pad == InputDevice.Null || !Enum.TryParse(parts[1], true, out InputControlType control))
                {
                    Debug.LogError(pad == InputDevice.Null ? "No game pad attached" : "Unknown control: " + parts[1]);
                    return;
                }
                Press(parts, held => pad.SetControl(control, held));
                return;
            }
            if (parts[0] == "pointer")
            {
                string path = string.Join(" ", parts, 1, parts.Length - 1);
                GameObject over = path.Length > 0 ? GameObject.Find(path) : null;
                if (path.Length > 0 && over == null) Debug.LogError("No active object: " + path);
                Input.SetPointerOver(over);
                return;
            }
            CommandTerminal.Terminal.Shell.RunCommand(line);
        }

        /// <summary>Holds a key or control for one frame or SECONDS, or, with down|up, holds or releases it while the
        /// next lines go on.</summary>
        void Press(string[] parts, Action<bool> set)
        {
            if (parts.Length > 2 && (parts[2] == "down" || parts[2] == "up"))
            {
                set(parts[2] == "down");
                return;
            }
            held_ = set;
            hold_left_ = parts.Length > 2 && float.TryParse(parts[2], System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out float seconds) ? seconds : 0f;
            set(true);
        }

        public void AfterFrame(float dt)
        {
            releasing_ = false;
            if (held_ == null) return;
            hold_left_ -= dt;
            if (hold_left_ > 1e-4f) return;
            held_(false);
            held_ = null;
            releasing_ = true;
        }
    }
}
