using System;
using System.IO;
using System.Reflection;
using StubEngine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// What the scene builders share: objects placed as a scene file places them, the game's own parts
// that a scene file would hold, and the data under data/. The camera maps world units to screen
// pixels, so a UI object's position on the canvas is its screen point less the screen's centre.
static class Build
{
    internal const float Width = 1280, Height = 720;

    /// <summary>A new object under the parent (a root when there is none), at (x, y) of it, w by h.</summary>
    internal static GameObject Object(string name, Transform parent = null, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        Place(go.transform, x, y, w, h);
        return go;
    }

    internal static void Place(Transform t, float x, float y, float w, float h)
    {
        var rt = (RectTransform)t;
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
    }

    /// <summary>A child holding a new T, with its empty fields of the game's own component types filled.</summary>
    internal static T Add<T>(Transform parent, string name = null, float x = 0, float y = 0, float w = 100, float h = 100) where T : Component
    {
        return Fill(Object(name ?? typeof(T).Name, parent, x, y, w, h).AddComponent<T>());
    }

    /// <summary>Like the engine does for its own types: each empty field of a game component type gets a child holding one.</summary>
    internal static T Fill<T>(T component) where T : Component
    {
        for (Type t = component.GetType(); t != null && t.Assembly == typeof(Dialog).Assembly; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && typeof(MonoBehaviour).IsAssignableFrom(f.FieldType)
                    && f.FieldType.Assembly == typeof(Dialog).Assembly && f.GetValue(component) == null)
                {
                    var part = (Component)Object(f.Name, component.transform).AddComponent(f.FieldType);
                    f.SetValue(component, part);
                    Fill(part);
                }
        return component;
    }

    /// <summary>count children holding a T each, named name0, name1 and so on.</summary>
    internal static T[] Many<T>(Transform parent, string name, int count, Action<T, int> setup = null) where T : Component
    {
        var items = new T[count];
        for (int i = 0; i < count; i++)
        {
            items[i] = Add<T>(parent, name + i);
            if (setup != null) setup(items[i], i);
        }
        return items;
    }

    /// <summary>A button object at (x, y) of the parent, wired to the handler as the scene's OnClick list is.</summary>
    internal static Button Button(Transform parent, string name, UnityAction onClick, float x, float y, float w = 160, float h = 80)
    {
        var button = Object(name, parent, x, y, w, h).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>Wires a button that the engine put in a field: sizes it and adds the handler.</summary>
    internal static void Wire(GameObject go, UnityAction onClick, float x, float y, float w = 160, float h = 80)
    {
        Place(go.transform, x, y, w, h);
        (go.GetComponent<Button>() ?? go.AddComponent<Button>()).onClick.AddListener(onClick);
    }

    internal static void Wire(Button button, UnityAction onClick, float x, float y, float w = 160, float h = 80)
    {
        Wire(button.gameObject, onClick, x, y, w, h);
    }

    /// <summary>The scene's camera, and a full-screen canvas whose raycaster the UI manager switches.</summary>
    internal static Transform Canvas()
    {
        var camera = Object("Main Camera").AddComponent<Camera>();
        camera.orthographicSize = Height / 2;
        camera.transform.position = new Vector3(Width / 2, Height / 2, -10);
        var canvas = Object("Canvas", null, Width / 2, Height / 2, Width, Height);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<GraphicRaycaster>();
        return canvas.transform;
    }

    /// <summary>A full-screen dialog of type T on the canvas.</summary>
    internal static T Dialog<T>(Transform canvas) where T : Component
    {
        return Add<T>(canvas, typeof(T).Name, 0, 0, Width, Height);
    }

    /// <summary>The UI manager and the loader, fade and message box dialogs that each screen holds.</summary>
    internal static void CommonDialogs(Transform canvas)
    {
        Add<UIManager>(canvas).Raycaster = canvas.GetComponent<GraphicRaycaster>();
        var box = Dialog<MessageBoxDialog>(canvas);
        Place(box.Message.transform, 0, 40, 1000, 200);
        box.Message.raycastTarget = false;
        box.Message.gameObject.AddComponent<TMP_LinkSelector>().TextMeshPro = box.Message;
        Place(box.Title.transform, 0, 200, 1000, 60);
        Wire(box.Button, box.OnOK, 0, -160, 240, 80);
        Wire(box.CancelButton, box.OnCancel, -300, -160, 240, 80);
        Wire(box.CloseButton, box.OnCancel, 560, 300, 80, 80);
        Dialog<LoaderDialog>(canvas);
        Dialog<BlackDialog>(canvas);
    }

    /// <summary>A prefab: an object kept under an inactive holder, so it runs nothing until it is copied.</summary>
    internal static GameObject Prefab(string name)
    {
        var holder = Object("Prefabs");
        holder.SetActive(false);
        return Object(name, holder.transform);
    }

    /// <summary>A placeholder asset for each name, as the engine loads missing art.</summary>
    internal static T[] Assets<T>(string prefix, int count) where T : UnityEngine.Object
    {
        var items = new T[count];
        for (int i = 0; i < count; i++) items[i] = Resources.Load<T>(prefix + i);
        return items;
    }

    /// <summary>A data file as JsonUtility reads it.</summary>
    internal static T Data<T>(string file)
    {
        return JsonUtility.FromJson<T>(File.ReadAllText(Path.Combine(Host.DataFolder, file)));
    }
}
