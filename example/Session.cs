/*
 * Drives the engine host and turns typed commands into game input. The constructor resets the
 * host, creates the shared statistics asset and loads the first scene. Run splits a command line,
 * and Execute turns it into mouse, key, pointer-event or scene input before RunUntilIdle steps
 * frames until the game settles. Each Frame advances EngineHost by Dt and compares every active
 * Text with the snapshot in shownTexts, printing texts that are new or changed. Capture redirects
 * Console.Out around a whole call, so everything printed there comes back as the returned string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What Unity's player did around the game: runs the frame loop and turns typed commands into input.
/// Each command runs frames until the game waits for input again and returns what the program prints:
/// the new Debug.Log lines and the changed texts of active UI Text elements ("name: text").
/// </summary>
public class Session
{
    /// <summary>
    /// The simulation runs at 30 frames per second; for example, wait 1.5 runs round(1.5 / Dt) = 45
    /// frames.
    /// </summary>
    public const float Dt = 1f / 30f;
    /// <summary>
    /// Idle needs 5 idle frames in a row; MaxFrames caps a run at 5400 frames (180 seconds at Dt),
    /// so a game that never settles still returns.
    /// </summary>
    const int QuietFrames = 5, MaxFrames = 30 * 180;

    static Session() { Scenes.Register(); }

    /// <summary>
    /// Holds each active Text's string from the previous frame; a Text that goes inactive drops out
    /// of it, so it prints again when it returns with text.
    /// </summary>
    Dictionary<Text, string> shownTexts = new Dictionary<Text, string>();

    /// <summary>What starting the scene printed.</summary>
    public string StartOutput { get; }

    public Session(string scene)
    {
        Application.platform = RuntimePlatform.WindowsPlayer;
        EngineHost.Reset();
        // This is created before LoadScene because scene builds read Prefabs.GameStatistics.
        Prefabs.GameStatistics = ScriptableObject.CreateInstance<Statistics>();
        StartOutput = Capture(() => { SceneManager.LoadScene(scene); RunUntilIdle(); });
    }

    /// <summary>
    /// A later match replaces the current one only when the current is inactive and the later is
    /// active, so any active match wins over inactive ones; among several active matches the first
    /// one wins, and null means no match.
    /// </summary>
    public static GameObject Find(string name)
    {
        GameObject found = null;
        foreach (GameObject go in EngineHost.AllGameObjects)
            if (go != null && go.name == name && (found == null || (!found.activeInHierarchy && go.activeInHierarchy))) found = go;
        return found;
    }

    public string Run(string line)
    {
        // A null separator splits on whitespace, and RemoveEmptyEntries drops repeated spaces; a
        // blank line returns "" without running any frame.
        string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return "";
        return Capture(() =>
        {
            // A bad number, a missing argument or an unknown key name (Enum.Parse throws
            // ArgumentException) prints the usage line; any other exception propagates.
            try { Execute(a, line.Trim()); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Say("usage: click X Z | press NAME | look | wait S | scene NAME | drag FROM TO | drag-world X1 Z1 X2 Z2 | hold KEY | release KEY | scroll D | type NAME TEXT");
            }
        });
    }

    void Execute(string[] a, string line)
    {
        switch (a[0])
        {
            case "click":
                // Mouse button 1 is held for one frame and released on the next.
                MouseAt(F(a[1]), F(a[2]));
                Input.SetMouseButton(1, true); Frame();
                Input.SetMouseButton(1, false); Frame();
                break;
            case "press":
            {
                // Ui has already printed "no active element", and returning here skips
                // RunUntilIdle.
                GameObject go = Ui(a[1]);
                if (go == null) return;
                Pointer(true);
                Button button = go.GetComponent<Button>();
                // A Button that is not interactable is ignored silently; other elements receive
                // down, then a frame, then up and click.
                if (button != null) { if (button.interactable) EngineHost.Guard(button.onClick.Invoke); }
                else
                {
                    Send<IPointerDownHandler>(go, h => h.OnPointerDown(Event()));
                    Frame();
                    Send<IPointerUpHandler>(go, h => h.OnPointerUp(Event()));
                    Send<IPointerClickHandler>(go, h => h.OnPointerClick(Event()));
                }
                Frame();
                Pointer(false);
                break;
            }
            case "drag":
            {
                GameObject from = Ui(a[1]), to = Ui(a[2]);
                if (from == null || to == null) return;
                Pointer(true);
                // The sequence is down on the source, one drag with delta (10, 10), up on the
                // source and drop on the target, with a frame between steps.
                Send<IPointerDownHandler>(from, h => h.OnPointerDown(Event()));
                Frame();
                Send<IDragHandler>(from, h => { PointerEventData e = Event(); e.delta = new Vector2(10f, 10f); h.OnDrag(e); });
                Frame();
                Send<IPointerUpHandler>(from, h => h.OnPointerUp(Event()));
                Send<IDropHandler>(to, h => h.OnDrop(Event()));
                Frame();
                Pointer(false);
                break;
            }
            case "drag-world":
            {
                float x1 = F(a[1]), z1 = F(a[2]), x2 = F(a[3]), z2 = F(a[4]);
                MouseAt(x1, z1); Frame();
                Input.SetMouseButton(0, true); Frame();
                // The cursor moves in five equal steps; for example, from 0 0 to 10 0 it visits x
                // = 2, 4, 6, 8, 10 while button 0 is held.
                for (int i = 1; i <= 5; i++) { MouseAt(x1 + (x2 - x1) * i / 5f, z1 + (z2 - z1) * i / 5f); Frame(); }
                Input.SetMouseButton(0, false); Frame();
                break;
            }
            case "hold": case "release":
                // Key names match case-insensitively; hold sets the key down and release sets it
                // up.
                Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true), a[0] == "hold");
                Frame();
                break;
            case "scroll":
                Input.SetAxis("Mouse ScrollWheel", F(a[1])); Frame();
                // The axis is reset after one frame so the scroll does not repeat on later frames.
                Input.SetAxis("Mouse ScrollWheel", 0f);
                break;
            case "type":
            {
                GameObject go = Ui(a[1]);
                if (go == null) return;
                // The text is everything after the element name, starting the search after the
                // first space; for example, "type Name  hello world" gives "hello world".
                string text = line.Substring(line.IndexOf(a[1], line.IndexOf(' ')) + a[1].Length).Trim();
                InputField field = go.GetComponent<InputField>();
                Slider slider = go.GetComponent<Slider>();
                if (field != null) field.text = text;
                else if (slider != null) slider.value = F(text);
                else { Say("not an input field or slider: " + a[1]); return; }
                Frame();
                break;
            }
            case "wait":
                for (int i = 0, n = Mathf.RoundToInt(F(a[1]) / Dt); i < n; i++) Frame();
                break;
            case "scene":
                SceneManager.LoadScene(a[1]);
                break;
            // look and the error cases return early, so no frames run for them.
            case "look":
                Look();
                return;
            default:
                Say("unknown command: " + a[0]);
                return;
        }
        RunUntilIdle();
    }

    // Lists what the renderer would draw: each active object with a renderer or collider, by name and tile;
    // a character with its worn parts and colours (not its parts one by one).
    static void Look()
    {
        foreach (GameObject go in EngineHost.AllGameObjects.ToList())
        {
            if (go == null || !go.activeInHierarchy) continue;
            Transform up = go.transform.parent;
            while (up != null && up.GetComponent<EquipmentController>() == null) up = up.parent;
            if (up != null) continue;
            Vector3 p = go.transform.position;
            // Positions are floored to whole tiles; for example, x = -0.3 becomes -1.
            string at = go.name + " " + Mathf.FloorToInt(p.x) + " " + Mathf.FloorToInt(p.z);
            Renderer r = go.GetComponent<Renderer>();
            Collider c = go.GetComponent<Collider>();
            if (go.GetComponent<EquipmentController>() != null) Say(at + " wears " + EquipmentRig.Describe(go));
            else if ((r != null && r.enabled) || (c != null && c.enabled)) Say(at);
        }
    }

    // Runs frames until the game waits for input a few frames in a row: no coroutine or one-shot Invoke
    // pending, no character in the middle of an action, and the player (if any) able to act with nothing queued.
    void RunUntilIdle()
    {
        int quiet = 0;
        for (int i = 0; i < MaxFrames && quiet < QuietFrames; i++)
        {
            Frame();
            // Any busy frame resets the count, so only consecutive idle frames end the loop.
            quiet = Idle() ? quiet + 1 : 0;
        }
    }

    static bool Idle()
    {
        if (EngineHost.PendingWork != 0) return false;
        foreach (GameObject go in EngineHost.AllGameObjects)
            if (go != null && go.activeInHierarchy && go.GetComponent<GameCharacter>() is GameCharacter c && !c.isIdle) return false;
        Player p = SessionManager.playerCharacter;
        // The player counts as idle when absent, inactive or dead, or when it has no queued action
        // and at least Action.mCost energy.
        return p == null || !p.gameObject.activeInHierarchy || p.isDead || (p.mNextAction == null && p.energyLevel >= Action.mCost);
    }

    // One frame, then each active Text that appeared or changed is printed.
    void Frame()
    {
        EngineHost.Step(Dt);
        Dictionary<Text, string> now = new Dictionary<Text, string>();
        foreach (GameObject go in EngineHost.AllGameObjects)
        {
            if (go == null || !go.activeInHierarchy) continue;
            foreach (Text t in go.GetComponents<Text>())
            {
                string text = t.text ?? "";
                now[t] = text;
                // A Text seen for the first time prints only if it is non-empty; a known Text
                // prints on any change, even to empty.
                if (shownTexts.TryGetValue(t, out string old) ? old != text : text.Length > 0)
                    Say(go.name + ": " + text.Replace("\n", " | "));
            }
        }
        shownTexts = now;
    }

    // Everything written to the console while the action runs: Debug.Log lines and the texts seen.
    static string Capture(System.Action action)
    {
        // The finally block restores the console even if the action throws.
        TextWriter original = Console.Out;
        StringWriter console = new StringWriter();
        Console.SetOut(console);
        try { action(); }
        finally { Console.SetOut(original); }
        return console.ToString();
    }

    static void Say(string s) => Console.WriteLine(s);

    GameObject Ui(string name)
    {
        GameObject go = Find(name);
        if (go == null || !go.activeInHierarchy) { Say("no active element " + name); return null; }
        return go;
    }

    /// <summary>
    /// The 0.5 offset aims at the tile centre; for example, click 3 4 puts the mouse at (3.5, 4.5).
    /// </summary>
    static void MouseAt(float x, float z) => Input.SetMousePosition(new Vector3(x + 0.5f, z + 0.5f, 0f));

    /// <summary>
    /// The invariant culture makes "1.5" parse the same under any locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static PointerEventData Event() => new PointerEventData(EventSystem.current);

    static void Pointer(bool over) => EventSystem.SetPointerOverGameObject(over);

    static void Send<T>(GameObject go, Action<T> call) where T : class
    {
        // Only enabled MonoBehaviours implementing T receive the call, each one wrapped in
        // EngineHost.Guard.
        foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
            if (m is T h && m.enabled) EngineHost.Guard(() => call(h));
    }
}
