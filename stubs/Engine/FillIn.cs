// What a scene file would fill in: AddComponent gives each empty engine-typed field of the game's class a child object or a blank asset.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace StubEngine
{
    internal static class FillIn
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Type[] assets = { typeof(Sprite), typeof(AudioClip), typeof(Material), typeof(Texture), typeof(Texture2D), typeof(AnimationClip), typeof(Font) };
        static readonly Type[] bases = { typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(UIBehaviour) };

        internal static void Fill(Component c)
        {
            for (var t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A [HideInInspector] field can't be set in a scene, so the code sets it.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), false) || f.IsInitOnly
                        || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(GameObject)) f.SetValue(c, Child(c, f.Name));
                    else if (Array.IndexOf(assets, ft) >= 0)
                    {
                        var a = (Object)Activator.CreateInstance(ft, true);
                        a.name = f.Name;
                        f.SetValue(c, a);
                    }
                    else if (typeof(Component).IsAssignableFrom(ft) && ft.Assembly == engine && Array.IndexOf(bases, ft) < 0
                             && (ft.Namespace?.StartsWith("UnityEngine") == true || ft.Namespace == "TMPro"))
                    {
                        var child = Child(c, f.Name);
                        // A scene's control comes with the image it shows.
                        if (typeof(Selectable).IsAssignableFrom(ft)) child.AddComponent<Image>();
                        if (typeof(Transform).IsAssignableFrom(ft)) f.SetValue(c, child.transform);
                        else f.SetValue(c, child.AddComponent(ft == typeof(TMP_Text) ? typeof(TextMeshProUGUI) : ft == typeof(Graphic) ? typeof(Image) : ft));
                    }
                }
        }

        // A scene file would give the child its size; here it has none, so it catches no pointer until the builder sizes it.
        static GameObject Child(Component owner, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            ((RectTransform)go.transform).sizeDelta = Vector2.zero;
            return go;
        }
    }
}
