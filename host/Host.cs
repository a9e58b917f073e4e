// Unity's part for the host and the tests: scenes and prefabs by name, frames, and the typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Bridge between the console program and the engine loop: Start loads a scene, Command turns typed
/// words into input followed by frames, and Find and Show both walk the active objects of
/// EngineLoop.AllObjects.
/// </summary>
public static class Host
{
    /// <summary>The scenes the game loads by name, each built as the Unity scene holds it.</summary>
    public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>
    {
        ["Login"] = LoginScene.Build,
        ["Lobby"] = LobbyScene.Build,
        ["InGame"] = InGameScene.Build,
        ["TestTutorial"] = TutorialScene.Build,
    };

    /// <summary>Seconds of frames run after each command, so tweens and popups settle.</summary>
    public const float Settle = 0.5f;

    /// <summary>
    /// Set after the first subscription, so later Start calls add no second sceneLoaded handler,
    /// which would build each scene twice.
    /// </summary>
    static bool hooked;

    public static void Start(string dataPath, string scene = "Login")
    {
        EngineLoop.Reset();
        Application.persistentDataPath = dataPath;
        Prefabs.Register();
        if (!hooked)
        {
            SceneManager.sceneLoaded += (s, mode) =>
            {
                Console.WriteLine("Scene " + s.name);
                // Scenes missing from Scenes are only logged; a known one has its builder run
                // inside SceneKit.Scope.
                if (Scenes.TryGetValue(s.name, out Action build)) EngineLoop.Build(() => SceneKit.Scope(build));
            };
            hooked = true;
        }
        SceneManager.LoadScene(scene);
        EngineLoop.RunSeconds(1f);
    }

    public static string Command(string[] words)
    {
        // Program drops empty lines, so words[0] exists; a missing argument such as "drop 3"
        // throws, and Program prints it as an error.
        switch (words[0])
        {
            case "tap": Tap(string.Join(" ", words.Skip(1))); break;
            case "drop": Drop(int.Parse(words[1]), int.Parse(words[2])); break;
            case "set": Set(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)); break;
            case "center": Center(words[1]); break;
            case "back": EngineLoop.PressKey(KeyCode.Escape); break;
            // wait returns before the settle step, so "wait 2" runs two seconds of frames, not
            // 2.5.
            case "wait": EngineLoop.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture)); return null;
            case "pause": EngineLoop.SetPaused(true); break;
            case "resume": EngineLoop.SetPaused(false); break;
            // An unknown word returns a message and runs no frames.
            default: return "unknown command: " + words[0];
        }
        EngineLoop.RunSeconds(Settle);
        return null;
    }

    /// <summary>
    /// Recurses up to the root: "ok" under "popup" under "UI Root" gives "UI Root/popup/ok".
    /// </summary>
    public static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

    /// <summary>
    /// The first active object whose name, or the end of whose path, is <paramref name="name"/>;
    /// NAME#K is the K-th of them, as `show` numbers objects that share a path.
    /// </summary>
    public static GameObject Find(string name)
    {
        int k = 1, cut = name.LastIndexOf('#');
        // "ok#2" cuts to name "ok" and k 2, so one match is skipped; a '#' at index 0 stays part
        // of the name.
        if (cut > 0 && int.TryParse(name.Substring(cut + 1), out k)) name = name.Substring(0, cut);
        // Matching the bare name or a "/"-led tail lets "popup/ok" find "UI Root/popup/ok", while
        // "k" does not match an object named "ok".
        GameObject found = EngineLoop.AllObjects.Where(g => g.activeInHierarchy && (g.name == name || PathOf(g).EndsWith("/" + name))).Skip(k - 1).FirstOrDefault();
        if (found == null) throw new ArgumentException("no active object " + name);
        return found;
    }

    /// <summary>A click as NGUI's camera delivers it: press, release, click.</summary>
    public static void Tap(string name)
    {
        // Press down, press up, then click; DontRequireReceiver keeps objects without those
        // handlers from raising an error.
        GameObject g = Find(name);
        g.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        g.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        g.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
    }

    public static void Set(string name, float value) => Find(name).GetComponent<UIProgressBar>().value = value;

    public static void Center(string name)
    {
        GameObject child = Find(name);
        child.GetComponentInParent<UICenterOnChild>().CenterOn(child.transform);
    }

    public static void Drop(int row, int col) => InGameScene.Drop(row, col);

    /// <summary>
    /// Prints one line per active object with readable parts, such as "UI Root/popup/ok: "OK",
    /// button", then the board text.
    /// </summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        var seen = new Dictionary<string, int>();
        foreach (GameObject g in EngineLoop.AllObjects.Where(o => o.activeInHierarchy))
        {
            string path = PathOf(g);
            // The second object sharing a path prints with "#2"; the first gets no suffix.
            seen[path] = seen.TryGetValue(path, out int n) ? n + 1 : 1;
            var parts = new List<string>();
            foreach (Component c in g.GetComponents<Component>())
            {
                // Each component adds at most one part, and a UIEventListener adds "button" only
                // when a plain "button" is not listed yet.
                if (c is UILabel l && l.enabled) parts.Add("\"" + l.text + "\"");
                else if (c is UISprite s && s.enabled && !string.IsNullOrEmpty(s.spriteName)) parts.Add("sprite " + s.spriteName);
                else if (c is UIButton b) parts.Add(b.isEnabled ? "button" : "button (disabled)");
                else if (c is UIToggle t) parts.Add(t.value ? "toggle on" : "toggle off");
                else if (c is UITexture x && x.enabled && x.mainTexture != null) parts.Add("texture " + x.mainTexture.name);
                else if (c is UIProgressBar p) parts.Add("value " + p.value.ToString("0.##", CultureInfo.InvariantCulture));
                else if (c is UIEventListener && !parts.Contains("button")) parts.Add("button");
            }
            if (parts.Count > 0) sb.Append(path).Append(seen[path] > 1 ? "#" + seen[path] : "").Append(": ").AppendLine(string.Join(", ", parts));
        }
        return sb.Append(InGameScene.Board()).ToString();
    }
}
