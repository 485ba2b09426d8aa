using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the game as a user does: starts it, runs frames, taps what is on screen, presses Escape,
/// touches, tilts and steers, and prints the screen. The typed commands and the tests both go
/// through here.
/// </summary>
public static class Session
{
    public static void Start()
    {
        Scenes.Register();
        Engine.LoadScene(0);
    }

    public static int Scene => Engine.activeScene;
    public static bool Quit => Engine.quit;

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.quit; i++) Engine.Step();
    }

    public static void Seconds(float seconds) => Frames((int)Math.Round(seconds * 60));

    /// <summary>Taps the button of that name (NAME#2 for the second of several) if it is on screen.</summary>
    public static bool Tap(string name)
    {
        var button = Find<Button>(name);
        if (button == null) return false;
        Engine.Click(() =>
        {
            if (button && button.enabled && button.interactable && button.gameObject.activeInHierarchy) button.onClick.Invoke();
        });
        Frames(1);
        return true;
    }

    public static bool Slide(string name, float value)
    {
        var slider = Find<Slider>(name);
        if (slider == null) return false;
        Engine.Click(() =>
        {
            slider.value = value;
            slider.onValueChanged.Invoke();
        });
        Frames(1);
        return true;
    }

    public static void Escape()
    {
        Input.keysDown.Add(KeyCode.Escape);
        Frames(1);
    }

    /// <summary>
    /// A finger from one screen point to another (the same point for a plain touch); on a desktop,
    /// the left mouse button pressed, moved and released there.
    /// </summary>
    public static void Touch(Vector2 from, Vector2 to, int frames)
    {
        frames = Math.Max(frames, 2);
        var last = from;
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            var p = Vector2.Lerp(from, to, i / (float)(frames - 1));
            var phase = i == 0 ? TouchPhase.Began : i == frames - 1 ? TouchPhase.Ended : p.x == last.x && p.y == last.y ? TouchPhase.Stationary : TouchPhase.Moved;
            if (SystemInfo.deviceType == DeviceType.Desktop)
            {
                Input.mousePos = p;
                Input.mouseDown = i == 0;
                Input.mouseUp = i == frames - 1;
                Input.mouseHeld = !Input.mouseUp;
            }
            else
                Input.touchList.Add(new UnityEngine.Touch { phase = phase, position = p, deltaPosition = p - last, fingerId = 0 });
            last = p;
            Engine.Step();
        }
    }

    /// <summary>The Horizontal axis (the arrow keys of a desktop), -1 to 1.</summary>
    public static void Steer(float axis, int frames)
    {
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            Input.horizontal = axis;
            Engine.Step();
        }
    }

    public static void Tilt(float x, int frames)
    {
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            Input.tilt = new Vector3(x, 0, 0);
            Engine.Step();
        }
    }

    public static T Find<T>(string name) where T : Component
    {
        int index = 0, hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
        var matches = OnScreen().Where(g => g.name == name).Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
        if (matches.Count == 0 || index > matches.Count) return null;
        return index > 0 ? matches[index - 1] : matches[matches.Count - 1];
    }

    // ------------------------------------------------------------ what is on the screen

    static Rect screen => new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);

    /// <summary>The active objects a user sees: UI inside the screen and not faded out, and world objects.</summary>
    static IEnumerable<GameObject> OnScreen() => Engine.roots.ToList().SelectMany(r => Visible(r.gameObject, screen));

    static IEnumerable<GameObject> Visible(GameObject go, Rect parent)
    {
        if (!go.activeSelf) yield break;
        var area = parent;
        if (go.transform is RectTransform rt)
        {
            area = new Rect(parent.x + parent.width * rt.anchorMin.x + rt.offsetMin.x, parent.y + parent.height * rt.anchorMin.y + rt.offsetMin.y, 0, 0);
            area.width = parent.x + parent.width * rt.anchorMax.x + rt.offsetMax.x - area.x;
            area.height = parent.y + parent.height * rt.anchorMax.y + rt.offsetMax.y - area.y;
            // A faded out or hidden picture hides what is drawn on it.
            var graphic = go.GetComponent<Graphic>();
            if (graphic != null && (!graphic.enabled || graphic.color.a <= 0.01f)) yield break;
        }
        if (area.x < screen.width && area.y < screen.height && area.x + area.width > 0 && area.y + area.height > 0) yield return go;
        foreach (var child in go.transform.children.ToList())
            foreach (var g in Visible(child.gameObject, area)) yield return g;
    }

    public static string Screen()
    {
        var sb = new StringBuilder();
        sb.AppendLine("== scene " + Engine.activeScene + (Time.timeScale == 1 ? "" : ", time x" + Time.timeScale.ToString("0.##")) + " ==");
        var shown = OnScreen().ToList();
        var labelled = new HashSet<GameObject>();
        var names = shown.GroupBy(g => g.name).ToDictionary(g => g.Key, g => g.ToList());
        foreach (var go in shown)
        {
            if (labelled.Contains(go)) continue;
            string name = names[go.name].Count > 1 ? go.name + "#" + (names[go.name].IndexOf(go) + 1) : go.name;
            var button = go.GetComponent<Button>();
            if (button != null)
            {
                var texts = go.GetComponentsInChildren<Text>().Where(t => shown.Contains(t.gameObject)).ToList();
                foreach (var t in texts) labelled.Add(t.gameObject);
                var toggle = go.GetComponent<ToggleButton>();
                string state = (button.interactable ? "" : " (inactive)") + (toggle != null ? toggle.isOn ? " (on)" : " (off)" : "");
                string picture = go.GetComponent<Image>()?.sprite?.name;
                sb.AppendLine("  [" + name + "]" + state + (texts.Count > 0 ? " " + string.Join(" / ", texts.Select(t => t.text)) : picture != null ? " (" + picture + ")" : ""));
            }
            else if (go.GetComponent<Slider>() is Slider slider) sb.AppendLine("  <" + name + "> " + slider.value.ToString("0.##"));
            else if (go.GetComponent<Text>() is Text text && text.text != "") sb.AppendLine("  " + name + ": " + text.text.Replace("\n", " | "));
            else if (go.GetComponent<TextMesh>() is TextMesh mesh && mesh.text != "") sb.AppendLine("  " + name + " says: " + mesh.text.Replace("\n", " "));
        }
        return sb.ToString();
    }
}
