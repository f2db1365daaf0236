// Stand-in for Unity's Input System and Input Manager, written for this project: a typed keyboard and mouse.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Input
    {
        public static float GetAxisRaw(string axisName) =>
            axisName == "Horizontal" ? Devices.Held("d") - Devices.Held("a") : Devices.Held("w") - Devices.Held("s");
    }
}

namespace UnityEngine.InputSystem
{
    // A frame's typed line: the keys and buttons held, scroll=N, position=X,Y.
    internal static class Devices
    {
        internal static Dictionary<string, float> now = new(), before = new();
        internal static Vector2 pointer;

        internal static void Feed(string line)
        {
            before = now;
            now = new();
            foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                var v = word.Split('=', ',');
                if (v[0] == "scroll" && v.Length == 2 && float.TryParse(v[1], out var notches))
                {
                    now["<Mouse>/scroll/y"] = notches;
                }
                else if (v[0] == "position" && v.Length == 3 && float.TryParse(v[1], out var x) && float.TryParse(v[2], out var y))
                {
                    pointer = new Vector2(x, y);
                }
                else if (v.Length == 1)
                {
                    now[(word.EndsWith("Button") ? "<Mouse>/" : "<Keyboard>/") + word] = 1;
                }
            }
        }

        internal static int Held(string key) => now.ContainsKey("<Keyboard>/" + key) ? 1 : 0;
    }

    public class ButtonControl(string path)
    {
        public bool isPressed => Devices.now.ContainsKey(path);
        public bool wasPressedThisFrame => isPressed && !Devices.before.ContainsKey(path);
    }

    public class Vector2Control
    {
        public Vector2 ReadValue() => Devices.pointer;
    }

    public class Mouse
    {
        public static Mouse current { get; } = new();
        public ButtonControl leftButton { get; } = new("<Mouse>/leftButton");
        public ButtonControl rightButton { get; } = new("<Mouse>/rightButton");
        public Vector2Control position { get; } = new();
    }

    public static class InputSystem
    {
        public static InputActionAsset actions { get; } =
            new(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "InputSystem_Actions.inputactions")));
    }

    public class InputActionAsset(string json)
    {
        private readonly JsonElement maps = JsonDocument.Parse(json).RootElement.GetProperty("maps");

        public InputAction FindAction(string actionNameOrId) =>
            maps.EnumerateArray().SelectMany(m => m.GetProperty("actions").EnumerateArray()
                .Where(a => a.GetProperty("name").ValueEquals(actionNameOrId))
                .Select(a => new InputAction(m.GetProperty("bindings").EnumerateArray()
                    .Where(b => b.GetProperty("action").ValueEquals(actionNameOrId)).Select(b => b.GetProperty("path").GetString()))))
                .FirstOrDefault();
    }

    public class InputAction(IEnumerable<string> paths)
    {
        public bool WasPressedThisFrame() => Value(Devices.now) != 0 && Value(Devices.before) == 0;
        public bool WasPerformedThisFrame() => Value(Devices.now) != 0;
        public T ReadValue<T>() where T : struct => (T)(object)Value(Devices.now);

        private float Value(Dictionary<string, float> state) => paths.Sum(p => state.GetValueOrDefault(p));
    }
}
