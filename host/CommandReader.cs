/*
 * Reads commands one per line and dispatches each by its first word. A command can drive simulated
 * keyboard or mouse input, send UI pointer events, change a slider, wait, or print a text view of
 * the scene. The game advances through Engine.Frame, so every command costs a known number of
 * frames. Commands that name an object go through Find, whose NAME#N numbering counts active
 * objects in the same hierarchy order that Show uses when it prints addresses. An address Show
 * prints can therefore be passed back to click, slider or inspect. A malformed line is reported
 * and skipped rather than ending Run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Takes the player's input as typed commands, one a line, and runs the frames they take.
/// An object is named as in the scene; where several active objects share a name, NAME#2 is the second.
/// </summary>
public class CommandReader
{
    private readonly TextReader _input;
    private readonly TextWriter _output;

    public CommandReader(TextReader input, TextWriter output)
    {
        _input = input;
        _output = output;
    }

    /// <summary>Runs every command to the end of the input.</summary>
    public void Run()
    {
        // ReadLine returns null only at the end of the input, so lines run in order until then,
        // and each finishes its frames before the next line is read.
        string line;
        while ((line = _input.ReadLine()) != null) Execute(line);
    }

    public void Execute(string line)
    {
        // Splitting drops empty entries, so several spaces count as one; a blank line, or one
        // whose first word begins with #, is skipped as a comment.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        // Every word after the command is rejoined with single spaces, so names containing spaces
        // survive; with no words after the command, arg is null and Find then returns null.
        string arg = words.Length > 1 ? string.Join(" ", words.Skip(1)) : null;
        try
        {
            // A missing argument indexes past the end of words, and a non-number fails in Number;
            // both land in the catch below, while any other exception passes out of Execute.
            switch (words[0])
            {
                // A tap holds the key for one frame time, which Run turns into exactly one frame.
                case "key": Press(words[1], Engine.FrameTime); break;
                case "hold": Press(words[1], Number(words[2])); break;
                case "mouse":
                    Mouse.current.Move(new Vector2(Number(words[1]), Number(words[2])));
                    Engine.Frame();
                    break;
                case "point":
                    Mouse.current.Warp(new Vector2(Number(words[1]), Number(words[2])));
                    Engine.Frame();
                    break;
                // The button is down for one frame and is released afterwards without another
                // frame, so the release is seen on the next frame that a later command runs.
                case "mouseclick":
                    Mouse.current.leftButton.Set(true);
                    Engine.Frame();
                    Mouse.current.leftButton.Set(false);
                    break;
                case "click": Pointer(arg, ExecuteEvents.PointerClick); break;
                case "hover": Pointer(arg, ExecuteEvents.PointerEnter); break;
                case "leave": Pointer(arg, ExecuteEvents.PointerExit); break;
                case "slider":
                    // The last word is the value and every word between the command and it is the
                    // name, so "slider Music Volume 0.5" looks for an object named "Music Volume".
                    Slider slider = Find(string.Join(" ", words.Skip(1).SkipLast(1)))?.GetComponent<Slider>();
                    if (slider == null) _output.WriteLine($"no slider named {words[1]}");
                    // The value is applied inside the frame, and a frame runs whether or not a
                    // slider was found.
                    Engine.Frame(() => { if (slider != null) slider.value = Number(words[^1]); });
                    break;
                case "wait": Run(Number(words[1])); break;
                case "show": Show(); break;
                case "inspect": Inspect(arg); break;
                default: _output.WriteLine($"unknown command: {words[0]}"); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            _output.WriteLine($"cannot read: {line.Trim()}");
        }
    }

    /// <summary>
    /// Parsed with the invariant culture, so a point is the decimal separator whatever the
    /// machine's locale.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private static void Run(float seconds)
    {
        // Seconds become a whole number of frames, never fewer than one. At a frame time of 1/60
        // s, 0.5 s gives 30 frames, and zero or a negative time still gives 1. Math.Round rounds
        // halves to even, so 2.5 frames becomes 2.
        int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
        for (int i = 0; i < frames; i++) Engine.Frame();
    }

    private void Press(string name, float seconds)
    {
        KeyControl key = Keyboard.current[name];
        if (key == null)
        {
            _output.WriteLine($"unknown key: {name}");
            return;
        }
        // The key is set down before the frames and up after them, so it reads as held on every
        // one of those frames.
        key.Set(true);
        Run(seconds);
        key.Set(false);
    }

    private void Pointer(string name, Func<GameObject, PointerEventData, bool> send)
    {
        GameObject go = Find(name);
        if (go == null) _output.WriteLine($"no object named {name}");
        // The event is delivered inside a frame with a new PointerEventData each time, and the
        // frame runs even when the name matched nothing.
        Engine.Frame(() => send(go, new PointerEventData()));
    }

    /// <summary>An active object by name (NAME#N for the Nth of that name), else an inactive one.</summary>
    private static GameObject Find(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        int index = 1;
        // Only the last # splits, and only when text precedes it and a number follows: "Step#2"
        // means the second "Step", while "#2" and "A#b" are looked up whole.
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n))
        {
            index = n;
            name = name.Substring(0, hash);
        }
        // Active objects sort ahead of inactive ones because false orders before true, and OrderBy
        // is stable, so hierarchy order is kept within each group. The index counts from 1, so an
        // inactive object is reached only after every active one of that name. An index of 0 or
        // less reads before the start of the array and is reported by Execute as unreadable.
        GameObject[] named = Objects().Where(go => go.name == name).OrderBy(go => !go.activeInHierarchy).ToArray();
        return index <= named.Length ? named[index - 1] : null;
    }

    /// <summary>Every live object, in hierarchy order.</summary>
    private static GameObject[] Objects() =>
        SceneManager.GetActiveScene().GetRootGameObjects()
            .Concat(UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsSortMode.None).Where(t => t.parent == null).Select(t => t.gameObject))
            .Distinct().SelectMany(go => Tree(go.transform)).ToArray();

    /// <summary>
    /// Depth first: the object, then each child's whole subtree in child order, with inactive
    /// objects included.
    /// </summary>
    private static IEnumerable<GameObject> Tree(Transform t) =>
        new[] { t.gameObject }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => Tree(t.GetChild(i))));

    /// <summary>What the screen shows, as a text renderer would: the active texts, buttons and sliders.</summary>
    private void Show()
    {
        _output.WriteLine($"scene: {SceneManager.GetActiveScene().name}");
        // Counts every active object by name in hierarchy order, printed or not, so the numbers
        // agree with Find's ordering.
        var names = new Dictionary<string, int>();
        foreach (GameObject go in Objects().Where(go => go.activeInHierarchy))
        {
            names[go.name] = names.TryGetValue(go.name, out int count) ? count + 1 : 1;
            // The first object of a name keeps the bare name and later ones get a suffix, so the
            // third active "Name" is printed as "Name#3".
            string address = names[go.name] > 1 ? $"{go.name}#{names[go.name]}" : go.name;
            // Visibility is tested after counting, so a hidden object still takes up its number.
            if (!Visible(go)) continue;

            Button button = go.GetComponent<Button>();
            Slider slider = go.GetComponent<Slider>();
            TMP_Text text = go.GetComponent<TMP_Text>();
            if (button != null)
            {
                // The label joins the non-empty texts of the button and its active descendants
                // with " | ", in hierarchy order.
                string label = string.Join(" | ", Tree(go.transform).Where(g => g.activeInHierarchy).Select(g => g.GetComponent<TMP_Text>())
                    .Where(t => t != null && t.text.Length > 0).Select(t => t.text));
                _output.WriteLine($"button {address} [{label}]{(button.IsInteractable() ? "" : " (cannot be pressed)")}");
            }
            else if (slider != null)
            {
                _output.WriteLine($"slider {address} {slider.value:0.##} ({slider.minValue:0.##}..{slider.maxValue:0.##})");
            }
            else if (text != null && text.text.Length > 0 && go.GetComponentInParent<Button>() == null)
            {
                _output.WriteLine($"text {address}: {text.text}");
            }
        }
    }

    private static bool Visible(GameObject go)
    {
        // Walks from the object up to its root; a CanvasGroup at any level with alpha at most 0.01
        // hides it, and nothing else is considered.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0.01f) return false;
        }
        return true;
    }

    /// <summary>The object's place and its components with their fields' values, as Unity's inspector would.</summary>
    private void Inspect(string name)
    {
        GameObject go = Find(name);
        if (go == null)
        {
            _output.WriteLine($"no object named {name}");
            return;
        }
        Transform t = go.transform;
        _output.WriteLine($"{go.name} active={go.activeInHierarchy} position={t.position} rotation={t.eulerAngles}");
        // Transform is skipped because its position and rotation are already on the header line.
        foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            _output.WriteLine($"  {c.GetType().Name}");
            foreach (var (member, value) in Members(c)) _output.WriteLine($"    {member} = {Format(value)}");
        }
    }

    private static IEnumerable<(string, object)> Members(Component c)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        // Components whose type lives in the same assembly as Component show their public fields
        // only.
        bool engineType = c.GetType().Assembly == typeof(Component).Assembly;
        var seen = new HashSet<string>();
        // Walks from the concrete type up to, but not including, MonoBehaviour, Behaviour or
        // Component; DeclaredOnly lists each member at the level that declares it.
        for (Type type = c.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
        {
            // Fields skip delegates and auto-property backing fields, which reappear through their
            // properties.
            foreach (FieldInfo f in type.GetFields(flags))
                if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.Name.Contains("k__BackingField") && !(engineType && !f.IsPublic))
                    yield return (f.Name, f.GetValue(c));
            // Properties need a public getter and no index parameters; seen keeps only the most
            // derived one when a name repeats further up the chain.
            foreach (PropertyInfo p in type.GetProperties(flags))
                if (p.GetMethod != null && p.GetMethod.IsPublic && p.GetIndexParameters().Length == 0 && seen.Add(p.Name))
                    yield return (p.Name, Value(p, c));
        }
    }

    private static object Value(PropertyInfo p, object target)
    {
        try
        {
            // A getter that throws surfaces as TargetInvocationException; the inner exception's
            // type name is printed in angle brackets instead, so one failing property does not end
            // the listing.
            return p.GetValue(target);
        }
        catch (TargetInvocationException e)
        {
            return $"<{e.InnerException?.GetType().Name}>";
        }
    }

    private static string Format(object value)
    {
        // Case order matters: Unity objects come before IEnumerable, so a Transform prints its
        // name rather than its children, and strings are quoted before they could be taken as a
        // list of characters. A destroyed Unity object tests false and prints None, as null does.
        // Floats show up to three decimals, a LayerMask shows its integer bits, and lists format
        // each element the same way.
        switch (value)
        {
            case null: return "None";
            case UnityEngine.Object obj: return obj ? obj.name : "None";
            case string s: return $"\"{s}\"";
            case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
            case LayerMask mask: return mask.value.ToString(CultureInfo.InvariantCulture);
            case IEnumerable list: return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
            default: return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
