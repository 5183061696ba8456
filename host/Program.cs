using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads scene 0, runs the player loop in simulated time, and takes the player's taps as
/// typed commands, one a line, running one frame after each.
/// </summary>
public static class Host
{
    public static void Main()
    {
        Start();
        Console.WriteLine("Scene " + PlayerLoop.SceneIndex + " loaded. Commands: call Type.Method [arg] [#n], set Name value, wait seconds, show [Name], pause, quit");
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Run(line)) return;
        Run("quit");
    }

    /// <summary>Scene 0 loads, and one second of game time runs, in which it opens scene 1.</summary>
    public static void Start()
    {
        Scenes.Register();
        PlayerLoop.Reset();
        PlayerLoop.LoadScene(0);
        Wait(1);
    }

    /// <summary>Runs one command; false once the game has quit.</summary>
    public static bool Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        var rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "call": Call(words.Skip(1).ToArray()); break;
            case "set": SetValue(words.Skip(1).FirstOrDefault(), string.Join(" ", words.Skip(2))); break;
            case "wait":
                if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) Wait(seconds);
                else Console.WriteLine("wait needs seconds, not '" + rest + "'");
                return true;
            case "show": Show(rest); break;
            case "pause": PlayerLoop.Broadcast("OnApplicationPause", true); break;
            case "quit":
                PlayerLoop.Broadcast("OnApplicationQuit");
                return false;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                return true;
        }
        PlayerLoop.RunFrame();
        return true;
    }

    public static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / PlayerLoop.Step); i > 0; i--) PlayerLoop.RunFrame();
    }

    /// <summary>What a button's onClick does: a public method of the n-th active component of that type.</summary>
    static void Call(string[] words)
    {
        var name = words.FirstOrDefault() ?? "";
        var rest = words.Skip(1).ToList();
        var n = 1;
        if (rest.Count > 0 && rest[^1].StartsWith("#") && int.TryParse(rest[^1].Substring(1), out n)) rest.RemoveAt(rest.Count - 1);
        else n = 1;
        var arg = string.Join(" ", rest);
        var dot = name.IndexOf('.');
        if (dot < 0) { Console.WriteLine("call needs Type.Method, not '" + name + "'"); return; }
        var type = name.Substring(0, dot);
        var targets = Components(type, false);
        if (targets.Count == 0) targets = Components(type, true);
        if (targets.Count < n) { Console.WriteLine("No active " + type + (n > 1 ? " #" + n : "") + " in the scene"); return; }
        var method = targets[n - 1].GetType().GetMethod(name.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public);
        if (method == null) { Console.WriteLine("No public method " + name); return; }
        var parameters = method.GetParameters();
        object[] args;
        try
        {
            args = parameters.Length == 0 && arg == "" ? new object[0]
                : parameters.Length == 1 ? new[] { Convert.ChangeType(arg, parameters[0].ParameterType, CultureInfo.InvariantCulture) }
                : throw new FormatException("takes " + parameters.Length + " argument(s)");
        }
        catch (Exception e) { Console.WriteLine("Bad argument for " + name + ": " + e.Message); return; }
        PlayerLoop.Safe(() => method.Invoke(targets[n - 1], args));
    }

    /// <summary>A button may call a component on an inactive object: those count when no active one does.</summary>
    static List<MonoBehaviour> Components(string type, bool inactive) =>
        PlayerLoop.Objects(null, inactive).SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(c => c.GetType().Name == type).ToList();

    /// <summary>Types into the InputField, or picks the Dropdown entry, of the named object.</summary>
    static void SetValue(string name, string value)
    {
        var g = Find(name);
        if (g == null) return;
        if (g.GetComponent<InputField>() is InputField input) input.text = value;
        else if (g.GetComponent<Dropdown>() is Dropdown dropdown && int.TryParse(value, out var entry)) dropdown.value = entry;
        else Console.WriteLine(name + " takes no value '" + value + "'");
    }

    /// <summary>The active part of the scene, or of one object: each object with what it shows.</summary>
    static void Show(string name)
    {
        var from = name == "" ? PlayerLoop.Root : Find(name);
        if (from == null) return;
        foreach (var g in PlayerLoop.Objects(from))
        {
            var depth = 0;
            for (var t = g.transform; t != from.transform; t = t.parent) depth++;
            var line = new string(' ', depth * 2) + g.name;
            if (g.GetComponent<Text>() is Text text) line += " \"" + text.text + "\"";
            if (g.GetComponent<InputField>() is InputField input) line += " input=\"" + input.text + "\"";
            if (g.GetComponent<Dropdown>() is Dropdown dropdown) line += " value=" + dropdown.value;
            if (g.GetComponent<Image>() is Image image)
                line += " image=" + (image.sprite ? image.sprite.name : "none") + (image.fillAmount < 1 ? " fill=" + image.fillAmount.ToString("0.###", CultureInfo.InvariantCulture) : "") +
                        (image.color.r * image.color.g * image.color.b * image.color.a < 1 ? " color=" + image.color : "");
            if (g.GetComponent<Button>() is Button button) line += " interactable=" + button.interactable;
            Console.WriteLine(line);
        }
    }

    static GameObject Find(string name)
    {
        var g = PlayerLoop.Objects().FirstOrDefault(o => o.name == name);
        if (g == null) Console.WriteLine("No active object named '" + name + "'");
        return g;
    }
}
