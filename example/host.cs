/*
 * Drives the game scene without the engine, one typed command at a time. The constructor sets the
 * data folder, clears Loop, builds the scene and runs one frame. Every frame goes through Frame,
 * which advances Loop by the fixed step and then records any new text on the message label. Press,
 * Type and Slide find a script by object or class name and reach its methods and fields by
 * reflection. Click, Hold and Axis set the static Input fields around frames. Run parses a line,
 * reports bad input as "? reason", and always ends its output with the status line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Plays the engine's part: loads the scene, runs the frames at a fixed step and turns typed
/// commands into what a player does (presses, typing, sliders, clicks, the axis, waiting).
/// </summary>
public class host
{
    /// <summary>
    /// Wait turns seconds into frames with this step: Wait(1) runs RoundToInt(1 / 0.02) = 50
    /// frames.
    /// </summary>
    public const float step = 0.02f;
    public gameScene scene;
    public globalManager manager;
    public List<string> messages = new List<string>();
    /// <summary>
    /// Starting at "" keeps the label's first empty text out of the messages. The same text set
    /// twice in a row is recorded once.
    /// </summary>
    string lastMessage = "";

    public host(string dataPath, string serverUrl)
    {
        Application.persistentDataPath = dataPath;
        Loop.Clear();
        scene = gameScene.Build(serverUrl);
        manager = scene.manager;
        // Run clears the messages first, so nothing caught in this frame is printed. lastMessage
        // is still set here, so that text is reported later only after the label changes.
        Frame();
    }

    void Frame()
    {
        Loop.Frame(step);
        Watch();
    }

    // Every new text on the message label is a message shown to the player
    void Watch()
    {
        // An empty label is remembered but not recorded, so the same message shown again after a
        // clear counts as new.
        string text = manager.messageText.text;
        if (text == lastMessage) return;
        lastMessage = text;
        if (text != "") messages.Add(text);
    }

    /// <summary>Runs that many seconds of frames, unscaled: a paused game stays paused.</summary>
    public void Wait(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds / step); i++) Frame();
    }

    public void Click()
    {
        // The button is held for exactly one frame and released on the next, which makes one press
        // and one release.
        Input.mouseHeld = true;
        Frame();
        Input.mouseHeld = false;
        Frame();
    }

    public void Hold(float seconds)
    {
        // Hold 0.5 gives 25 held frames, then one frame with the button up.
        Input.mouseHeld = true;
        Wait(seconds);
        Input.mouseHeld = false;
        Frame();
    }

    public void Axis(float value)
    {
        // The value lasts one frame and is reset without another frame, so the next frame reads 0.
        Input.horizontal = value;
        Frame();
        Input.horizontal = 0;
    }

    /// <summary>A scene object's name, or the class name of a script in the scene (the first found).</summary>
    public object Find(string name)
    {
        // Object names are searched first, so an object named like a script class hides that
        // script. Destroyed objects test false and are skipped.
        foreach (GameObject go in scene.objects)
            if (go && go.name == name) return go;
        foreach (GameObject go in scene.objects)
        {
            if (!go) continue;
            foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
                if (script.GetType().Name == name) return script;
        }
        throw new ArgumentException("no object or script named " + name);
    }

    MonoBehaviour Script(string name, Func<MonoBehaviour, bool> has)
    {
        object found = Find(name);
        // A script found by class name is returned without the has test, so callers must check the
        // member themselves.
        if (found is MonoBehaviour) return (MonoBehaviour)found;
        foreach (MonoBehaviour script in ((GameObject)found).GetComponents<MonoBehaviour>())
            if (has(script)) return script;
        throw new ArgumentException(name + " has no such script member");
    }

    /// <summary>Presses a button wired to the method; only a purchase may call SavePremium.</summary>
    public void Press(string name, string method, string arg = null)
    {
        int count = arg == null ? 0 : 1;
        // The method is matched by name and parameter count. A call with no argument also matches
        // a method whose single parameter is optional, and that parameter gets its default value.
        // The first match in GetMethods order wins.
        Func<MonoBehaviour, MethodInfo> lookup = s => Array.Find(s.GetType().GetMethods(), m => m.Name == method && (m.GetParameters().Length == count || (count == 0 && m.GetParameters().Length == 1 && m.GetParameters()[0].IsOptional)));
        MonoBehaviour script = Script(name, s => lookup(s) != null);
        MethodInfo call = lookup(script);
        if (call == null) throw new ArgumentException(name + " has no method " + method);
        if (script is saveManager && method == "SavePremium") throw new ArgumentException("SavePremium is called by a purchase only");
        object[] args = null;
        if (call.GetParameters().Length == 1)
        {
            ParameterInfo p = call.GetParameters()[0];
            // The argument is converted with the invariant culture, so "1.5" becomes 1.5 for a
            // float parameter. Text that cannot convert throws an error that Run reports.
            args = new[] { arg == null ? p.DefaultValue : Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture) };
        }
        try
        {
            call.Invoke(script, args);
        }
        catch (TargetInvocationException e)
        {
            // Errors inside the called method are only logged, so the command still finishes with
            // Watch and a frame.
            Debug.LogError(e.InnerException.ToString());
        }
        // Watch runs before the frame so that a message the method set is recorded before the
        // frame can change the label.
        Watch();
        Frame();
    }

    object Field(string name, string field)
    {
        MonoBehaviour script = Script(name, s => s.GetType().GetField(field) != null);
        FieldInfo f = script.GetType().GetField(field);
        if (f == null) throw new ArgumentException(name + " has no field " + field);
        return f.GetValue(script);
    }

    /// <summary>Types into the input field held in that script's field.</summary>
    public void Type(string name, string field, string text)
    {
        object input = Field(name, field);
        if (input is TMP_InputField) ((TMP_InputField)input).text = text;
        else ((Text)input).text = text;
        Frame();
    }

    /// <summary>Moves the slider held in that script's field, and runs what is wired to it.</summary>
    public void Slide(string name, string field, float value)
    {
        var slider = (Slider)Field(name, field);
        slider.value = value;
        // Setting value alone runs nothing, so the action wired to the slider in sliderEvents is
        // called by hand.
        Action changed;
        if (scene.sliderEvents.TryGetValue(slider, out changed)) changed();
        Frame();
    }

    public string Status()
    {
        recipeHandler recipe = manager.recipe;
        return string.Format(CultureInfo.InvariantCulture, "day {0} | money {1:F2} | milk {2} spice {3} coffee {4} | gallons {5} {6} {7} | popularity {8:F2} | weather {9} | {10}",
            manager.curDay + 1, manager.money, manager.milk, manager.spice, manager.coffee, recipe.gallonValue[0], recipe.gallonValue[1], recipe.gallonValue[2],
            manager.popularity, manager.curWeather, manager.isOpen ? "open" : "closed");
    }

    /// <summary>Runs one command line; returns the new messages as "> text" and the status.</summary>
    public List<string> Run(string line)
    {
        messages.Clear();
        // Splitting into at most four words keeps spaces in the last one: "type login user a b"
        // gives the text "a b".
        string[] words = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        var output = new List<string>();
        if (words.Length == 0) return output;
        try
        {
            switch (words[0])
            {
                case "press": Press(words[1], words[2], words.Length > 3 ? words[3] : null); break;
                case "type": Type(words[1], words[2], words.Length > 3 ? words[3] : ""); break;
                case "slide": Slide(words[1], words[2], float.Parse(words[3], CultureInfo.InvariantCulture)); break;
                case "click": Click(); break;
                case "hold": Hold(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "axis": Axis(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "show": break;
                default: throw new ArgumentException("unknown command " + words[0]);
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is InvalidCastException)
        {
            output.Add("? " + e.Message);
        }
        foreach (string m in messages) output.Add("> " + m);
        // The status is added even after an error.
        output.Add(Status());
        return output;
    }
}
