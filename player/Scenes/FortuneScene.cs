using UnityEngine;
using UnityEngine.UI;

// The Fortune scene: the wheel of fortune with its ten items on the rotor, the lamps around it, the
// spin and close buttons, and the dialog that gives the item the wheel stops on.
static class FortuneScene
{
    const int Sectors = 10;

    internal static void Create()
    {
        var canvas = Build.Canvas();
        var sprites = Build.Assets<Sprite>("Resource", (int)JourneyResourceName.Count);

        var fortune = Build.Dialog<FortuneDialog>(canvas);
        fortune.ResourceSprite = sprites;
        Wheel(fortune.Wheel);
        fortune.Items = Build.Many<UIDailyRewardItem>(fortune.Wheel.Rotors[0], "Item", Sectors, (item, i) => item.TM = item.transform);
        foreach (string clip in new[] { "fortune_wheel_arrow", "fortune_wheel_arrow_hide" })
            fortune.ArrowAnim.Anim.AddClip(new AnimationClip { name = clip }, clip);
        fortune.ArrowCanvasGroup = fortune.ArrowAnim.gameObject.AddComponent<CanvasGroup>();
        Build.Wire(fortune.RotateButton, fortune.OnRotate, 0, 0, 120, 120);
        fortune.RotateButton.transform.SetAsLastSibling(); // over the wheel's centre
        Build.Wire(fortune.CloseButton, fortune.OnClose, 560, 300, 80, 80);

        var award = Build.Dialog<FortuneAwardDialog>(canvas);
        award.Awards = new GameObject[(int)JourneyResourceName.Count];
        for (int i = 0; i < award.Awards.Length; i++)
            award.Awards[i] = Build.Object(((JourneyResourceName)i).ToString(), award.transform);
        award.CenterRT = (RectTransform)Build.Object("Center", award.transform).transform;
        Build.Button(award.transform, "Claim", award.OnClose, 0, -200, 240, 80);

        Build.CommonDialogs(canvas);
    }

    /// <summary>The rotor that carries the items, its rings and drums, and the lamps on the rim.</summary>
    static void Wheel(Wheel wheel)
    {
        Build.Place(wheel.transform, 0, 0, 700, 700);
        var rotor = Build.Object("Rotor", wheel.transform, 0, 0, 600, 600).transform;
        wheel.Rotors = new[] { rotor };
        wheel.Delimeters = new[] { Build.Object("Delimeters", rotor).transform };
        wheel.Rings = new[] { Build.Add<Image>(rotor, "Ring") };
        wheel.Drums = new[] { Build.Add<Image>(rotor, "Drum") };
        wheel.Lamps = Build.Many<WheelLamp>(wheel.transform, "Lamp", Sectors, (lamp, i) => lamp.TM = lamp.transform);
    }
}
