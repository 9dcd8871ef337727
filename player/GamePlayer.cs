using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using StubEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Plays the engine's part: sets the stand-in up, registers the scene table and carries out the
// typed commands (wait, call, tap, drag, key, type, show, pause, resume) that stand in for the person at the screen.
public class GamePlayer
{
    readonly StringBuilder _Out = new StringBuilder();

    public GamePlayer(string saveFolder)
    {
        Host.Reset();
        NewProcess();
        Host.PersistentDataPath = saveFolder ?? Path.Combine(Path.GetTempPath(), "game-save");
        Directory.CreateDirectory(Host.PersistentDataPath);
        Host.LogHandler = line => _Out.AppendLine(line);
        SceneTable.RegisterAll();
    }

    /// <summary>
    /// A run starts as a new process would: the game's singletons that are no engine objects (such as
    /// Profile.Instance) and its static event subscriptions are empty again.
    /// </summary>
    static void NewProcess()
    {
        foreach (System.Type type in typeof(Dialog).Assembly.GetTypes())
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!field.IsInitOnly && !field.IsLiteral && !type.ContainsGenericParameters
                    && (typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType == type && !type.IsValueType))
                    field.SetValue(null, null);
        // So is the session state of a level or challenge that GameOptions keeps (its one-shot flags among it).
        foreach (FieldInfo field in typeof(GameOptions).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            if (field.GetValue(null) is Array array) Array.Clear(array);
            else field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
    }

    public void Start(string scene)
    {
        Host.Start(scene);
    }

    /// <summary>Carries out one typed command and returns what it printed (and what the game logged).</summary>
    public string Execute(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (words.Length == 0) { }
            else if (words[0] == "wait") Host.Run(Number(words[1]));
            else if (words[0] == "call") Call(words[1], words.Skip(2).ToArray());
            else if (words[0] == "tap") Input(() => Host.Tap(Number(words[1]), Number(words[2])));
            else if (words[0] == "drag") Input(() => Host.Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4])));
            else if (words[0] == "key") Input(() => Host.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), words[1])));
            else if (words[0] == "type") Type(words[1], line.Trim().Split(new[] { ' ' }, 3).ElementAtOrDefault(2) ?? "");
            else if (words[0] == "show") Show();
            else if (words[0] == "pause" || words[0] == "resume") Input(() => Host.Pause(words[0] == "pause"));
            else _Out.AppendLine("unknown command: " + words[0]);
        }
        catch (Exception e)
        {
            _Out.AppendLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
        }
        string result = _Out.ToString();
        _Out.Clear();
        return result;
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static void Input(Action deliver)
    {
        deliver();
        Host.Frame();
    }

    /// <summary>`call Type.Method args` or `call Type[2].Method args`: as the button wired to it would.</summary>
    void Call(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        object component = Find(target.Substring(0, dot));
        string name = target.Substring(dot + 1);
        MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .First(m => m.Name == name && m.GetParameters().Length == args.Length);
        object[] values = method.GetParameters()
            .Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture))
            .ToArray();
        method.Invoke(component, values);
        Host.Frame();
    }

    /// <summary>`type Type.field TEXT`: types into the input field that the component holds.</summary>
    void Type(string target, string text)
    {
        int dot = target.LastIndexOf('.');
        object component = Find(target.Substring(0, dot));
        FieldInfo field = null;
        for (System.Type t = component.GetType(); field == null && t != null; t = t.BaseType)
            field = t.GetField(target.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        ((InputField)field.GetValue(component)).text = text;
    }

    /// <summary>The active component of the named type, `Name` or `Name[index]`.</summary>
    static Component Find(string spec)
    {
        int index = 0, bracket = spec.IndexOf('[');
        if (bracket >= 0)
        {
            index = int.Parse(spec.Substring(bracket + 1, spec.IndexOf(']') - bracket - 1));
            spec = spec.Substring(0, bracket);
        }
        List<Component> found = Host.FindAll<Component>().Where(c => c.GetType().Name == spec).ToList();
        if (index >= found.Count) throw new InvalidOperationException("no active " + spec + (index > 0 ? "[" + index + "]" : ""));
        return found[index];
    }

    /// <summary>The active dialogs and screens, and the texts on them.</summary>
    void Show()
    {
        foreach (MonoBehaviour window in Host.FindAll<MonoBehaviour>().Where(IsWindow))
        {
            _Out.AppendLine(window.GetType().Name);
            foreach (TMP_Text text in window.GetComponentsInChildren<TMP_Text>().Where(t => !string.IsNullOrEmpty(t.text)))
                _Out.AppendLine("  " + text.name + ": " + text.text.Replace("\n", " | "));
            foreach (InputField input in window.GetComponentsInChildren<InputField>().Where(t => !string.IsNullOrEmpty(t.text)))
                _Out.AppendLine("  " + input.name + ": [" + input.text + "]");
            foreach (UIItemControl item in window.GetComponentsInChildren<UIItemControl>().Where(i => i.Icon.enabled && i.Icon.sprite != null))
                _Out.AppendLine("  " + item.name + ": <" + item.Icon.sprite.name + ">");
            foreach (HogWorld world in Pictures(window))
                _Out.AppendLine("  " + world.name + ":" + string.Concat(world.Groups
                    .Where(g => g.GroupType == PhotoshopHog.GroupType.Item && g.gameObject.activeSelf && g.GetLayer(PhotoshopHog.LayerType.Image).activeSelf)
                    .Select(g => " " + g.name + " " + At(world.CameraWorld.WorldToScreenPoint(g.Position)) + ";")));
            foreach (GameCardsCard card in window.GetComponentsInChildren<GameCardsCard>().Where(c => !c.BackPanel.activeSelf))
                _Out.AppendLine("  " + card.name + ": <" + card.Front.sprite.name + ">");
            foreach (GameMozaicCard piece in window.GetComponentsInChildren<GameMozaicCard>())
                _Out.AppendLine("  " + piece.name + ": piece " + piece.Index + " " + At(piece.RT.ScreenRect(Camera.main).center));
            foreach (Button button in window.GetComponentsInChildren<Button>())
            {
                Vector2 at = ((RectTransform)button.transform).ScreenRect(Camera.main).center;
                _Out.AppendLine(string.Format(CultureInfo.InvariantCulture, "  button {0}/{1} at {2:0} {3:0}{4}",
                    button.transform.parent.name, button.name, at.x, at.y, button.interactable ? "" : " (off)"));
            }
        }
    }

    static string At(Vector2 point)
    {
        return string.Format(CultureInfo.InvariantCulture, "at {0:0} {1:0}", point.x, point.y);
    }

    /// <summary>The pictures whose items a person looks for: both of a differences game, the one of a pairs game.</summary>
    static HogWorld[] Pictures(MonoBehaviour window)
    {
        if (window is GameDifferencesDialog) return new[] { HogScene.Instance.World, HogScene.Instance.World2 };
        return window is GameHogDialog && HogScene.Instance != null && HogScene.Instance.Pairs ? new[] { HogScene.Instance.World } : new HogWorld[0];
    }

    static bool IsWindow(MonoBehaviour behaviour)
    {
        return behaviour is Dialog || behaviour is WebServicesTestScreen;
    }
}
