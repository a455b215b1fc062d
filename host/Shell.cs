/*
 * Turns one line of typed text into engine calls: waits, touch messages sent with SendMessage, key
 * and tilt input, joystick axes, input text, hierarchy dumps and app focus and pause broadcasts.
 * Boot registers the scene and prefab builders once per process and loads scene 0. Touch commands
 * resolve a slash path through Find and pass through Send, which refuses objects that are missing,
 * inactive, or under an active dimmer. Most commands end with Engine.Step, and Execute returns
 * false on quit or once the engine reports a quit request.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

// The host's typed commands: wait, click, press, release, drag, key, stick, tilt, type, show, leave, return, quit.
public static class Shell
{
    /// <summary>
    /// Makes repeated Boot calls skip registration and only reload scene 0.
    /// </summary>
    static bool registered;

    /// <summary>Registers the scene and prefab builders and loads scene 0, as the player's start does.</summary>
    public static void Boot()
    {
        if (!registered)
        {
            Scenes.Register();
            Prefabs.Register();
            registered = true;
        }
        Application.LoadLevel(0);
        Engine.Step();
    }

    /// <summary>Runs one command; false when the program should end.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        // A null separator splits on whitespace, and the count of 2 keeps the rest intact: "click
        // UI Root/TopPanel/BtnBack" gives "click" and "UI Root/TopPanel/BtnBack", so paths with
        // spaces survive. Blank lines and lines starting with "#" do nothing.
        string[] words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return true;
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                // Invariant culture makes "0.5" parse the same whatever the machine's locale.
                Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "click":
                // Release and click are sent only when the press reached the object; the frame is
                // stepped either way.
                if (Send(arg, "OnPress", true))
                {
                    Send(arg, "OnPress", false);
                    Send(arg, "OnClick", null);
                }
                Engine.Step();
                break;
            case "press":
                Send(arg, "OnPress", true);
                Engine.Step();
                break;
            case "release":
                Send(arg, "OnPress", false);
                Engine.Step();
                break;
            case "drag":
                // The last two words are dx and dy, and cut is the space before the second-to-last
                // word. For "UI Root/RacePanel/ScrollView 10 -5", the target is "UI
                // Root/RacePanel/ScrollView" and " 10 -5" parses to [10, -5].
                int cut = arg.LastIndexOf(' ', arg.LastIndexOf(' ') - 1);
                string target = arg.Substring(0, cut);
                float[] delta = Numbers(arg.Substring(cut));
                if (Send(target, "OnPress", true))
                {
                    // The whole delta arrives as one OnDrag between press and release.
                    Send(target, "OnDrag", new Vector2(delta[0], delta[1]));
                    Send(target, "OnPress", false);
                }
                Engine.Step();
                break;
            case "key":
                // Key names are matched without regard to case, so "escape" gives KeyCode.Escape.
                Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                Engine.Step();
                break;
            case "stick":
                float[] xy = Numbers(arg);
                // The first NGUIJoystick found gets the axis.
                NGUIJoystick stick = UnityEngine.Object.FindObjectOfType(typeof(NGUIJoystick)) as NGUIJoystick;
                if (stick == null)
                    output.WriteLine("no joystick in this scene");
                else
                    stick.SetAxis(new Vector2(xy[0], xy[1]));
                Engine.Step();
                break;
            case "tilt":
                float[] a = Numbers(arg);
                Input.SetAcceleration(new Vector3(a[0], a[1], a[2]));
                Engine.Step();
                break;
            case "type":
                // The form is "type <path> = <text>". For "type UI Root/Panel/Input = hi", the
                // path is everything before " =" and the value is "hi", trimmed.
                int eq = arg.IndexOf(" =");
                UIInput input = eq < 0 || Find(arg.Substring(0, eq)) == null ? null : Find(arg.Substring(0, eq)).GetComponent<UIInput>();
                if (input == null)
                    output.WriteLine("no input at " + arg);
                else
                    input.value = arg.Substring(eq + 2).Trim();
                Engine.Step();
                break;
            case "show":
                // Show does not step the engine, so it reads state without changing it.
                Show(arg, output);
                break;
            case "leave":
                // The player switches away: focus lost, then paused, as the engine sends them.
                Engine.Broadcast("OnApplicationFocus", true, false);
                Engine.Broadcast("OnApplicationPause", true, true);
                break;
            case "return":
                // The reverse of leave: unpause first, then regain focus, then one step.
                Engine.Broadcast("OnApplicationPause", true, false);
                Engine.Broadcast("OnApplicationFocus", true, true);
                Engine.Step();
                break;
            case "quit":
                // Closing the app leaves it first, as a phone does.
                Execute("leave", output);
                return false;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        return !Engine.QuitRequested;
    }

    static float[] Numbers(string words)
    {
        return Array.ConvertAll(words.Split(' ', StringSplitOptions.RemoveEmptyEntries), w => float.Parse(w, CultureInfo.InvariantCulture));
    }

    /// <summary>The live object at a hierarchy path such as "UI Root/TopPanel/BtnPlay", or null.</summary>
    public static GameObject Find(string path)
    {
        // Only the first slash splits the path: the first segment must equal a root's name and
        // Transform.Find resolves the rest. Among roots with the same name, the first one where
        // the rest resolves is returned.
        string[] parts = path.Split(new[] { '/' }, 2);
        foreach (GameObject root in Engine.Roots())
        {
            if (root.name != parts[0])
                continue;
            if (parts.Length == 1)
                return root;
            Transform t = root.transform.Find(parts[1]);
            if (t != null)
                return t.gameObject;
        }
        return null;
    }

    /// <summary>Sends a touch message to the object at path; false when no touch reaches it.</summary>
    static bool Send(string path, string message, object value)
    {
        GameObject go = Find(path);
        // These notices go to Console, not to the output writer that Execute receives.
        if (go == null || !go.activeInHierarchy)
        {
            Console.WriteLine("no active object at " + path);
            return false;
        }
        if (Covered(go))
        {
            Console.WriteLine("a dimmer takes the touch on " + path);
            return false;
        }
        // A null value sends the message with no argument, as OnClick takes; DontRequireReceiver
        // lets objects without a handler ignore it.
        if (value == null)
            go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        else
            go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    /// <summary>Whether an active dimmer is drawn above the object, as NGUI orders them (panel depth, then
    /// widget depth), so that it takes the touch.</summary>
    static bool Covered(GameObject go)
    {
        // A collider counts as a dimmer when it is named "Dimmer" and has no widget or an enabled
        // one. Tuples compare panel depth first, then widget depth, and only a strictly higher
        // value covers: (51, 0) covers (12, 5), while an equal depth does not.
        foreach (Collider c in UnityEngine.Object.FindObjectsOfType(typeof(Collider)))
        {
            UIWidget widget = c.GetComponent<UIWidget>();
            if (c.name == "Dimmer" && (widget == null || widget.enabled) && Depth(c.gameObject).CompareTo(Depth(go)) > 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Depth comes from the nearest UIPanel found by FindInParents; a missing panel or widget
    /// counts as 0.
    /// </summary>
    static (int, int) Depth(GameObject go)
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(go);
        UIWidget widget = go.GetComponent<UIWidget>();
        return (panel == null ? 0 : panel.depth, widget == null ? 0 : widget.depth);
    }

    static void Show(string path, TextWriter output)
    {
        // An empty path lists the whole scene, headed by the loaded scene's name.
        if (path.Length > 0)
        {
            GameObject go = Find(path);
            if (go == null)
                output.WriteLine("no object at " + path);
            else
                Show(go.transform, path, output);
            return;
        }
        output.WriteLine("scene " + Application.loadedLevelName);
        foreach (GameObject root in Engine.Roots())
            Show(root.transform, root.name, output);
    }

    static void Show(Transform t, string path, TextWriter output)
    {
        // An inactive object is skipped together with all its children.
        if (!t.gameObject.activeInHierarchy)
            return;
        output.WriteLine(path + Reading(t.gameObject));
        foreach (Transform child in t)
            Show(child, path + "/" + child.name, output);
    }

    /// <summary>What a player reads on an object: label text, sprite name, slider value, enabled buttons.</summary>
    static string Reading(GameObject go)
    {
        // Readings are appended in a fixed order, and an object with none of these parts reads as
        // an empty string.
        string s = "";
        UILabel label = go.GetComponent<UILabel>();
        if (label != null && label.enabled)
            s += " text=\"" + label.text + "\"";
        UISprite sprite = go.GetComponent<UISprite>();
        if (sprite != null && sprite.enabled)
            s += " sprite=" + sprite.spriteName;
        UISlider slider = go.GetComponent<UISlider>();
        // Slider values are printed with two decimals, e.g. 0.5 prints as "0.50".
        if (slider != null)
            s += " value=" + slider.value.ToString("0.00", CultureInfo.InvariantCulture);
        UIButton button = go.GetComponent<UIButton>();
        if (button != null)
            s += button.isEnabled && button.enabled ? " [button]" : " [button disabled]";
        return s;
    }
}
