using System.Collections.Generic;
using StubEngine;
using UnityEngine;
using Xunit;

// The game's own dialog framework, fade, message box, packing and analytics, run on the engine stand-in.
public class GameClassesTests
{
    /// <summary>
    /// Static so the log handler lambda can append to it; Make clears it, and tests run one at a
    /// time, so it holds only the current test's errors.
    /// </summary>
    static readonly List<string> errors = new List<string>();

    static T Make<T>() where T : Component
    {
        Host.Reset();
        errors.Clear();
        Host.LogHandler = line => { if (line.StartsWith("[error]")) errors.Add(line); };
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    [Fact]
    public void DialogShowsHidesOnBackKeyAndRaisesHidedEvent()
    {
        var panel = Make<LootboxPanel>();
        int hided = 0;
        panel.HidedEvent += () => hided++;
        Assert.False(panel.IsVisible);

        panel.Show(new JourneyAwardInstanceConfig { Gems = 3, ResourceNames = new List<JourneyResourceName>() }, false);
        Host.Frame();
        Assert.True(panel.IsVisible);
        Assert.Equal(0, hided);

        Host.KeyDown(KeyCode.Escape);
        Host.Frame();
        Assert.False(panel.IsVisible);
        Assert.Equal(1, hided);
        Assert.Empty(errors);
    }

    [Fact]
    public void AnimatedDialogHidesOnlyAfterItsBackwardClipEnds()
    {
        var dialog = Make<AboutDialog>();
        dialog.Anim = dialog.gameObject.AddComponent<SimpleAnimationComponent>();
        // Worked through with a 1 s backward clip: run 1.1 s for the opening, close, then after
        // 0.5 s the dialog must still be visible, and after 0.6 s more it must be hidden.
        float length = dialog.Anim.LengthBackward;

        dialog.Show();
        Host.Run(length + 0.1f);
        dialog.OnClose();
        Host.Run(length / 2);
        Assert.True(dialog.IsVisible);

        Host.Run(length / 2 + 0.1f);
        Assert.False(dialog.IsVisible);
        Assert.Empty(errors);
    }

    [Fact]
    public void BlackDialogCallsItsActionOnceWhenTheFadeEnds()
    {
        var black = Make<BlackDialog>();
        int called = 0;

        black.Show(false, () => called++);
        // Halfway through the fade, the action must not have run yet and alpha must lie strictly
        // inside 0.01 to 0.99.
        Host.Run(black.FadeTime / 2);
        Assert.Equal(0, called);
        Assert.InRange(black.Group.alpha, 0.01f, 0.99f);

        // A full FadeTime and then one more second must still leave a single call, so the action
        // is not repeated after the fade ends.
        Host.Run(black.FadeTime);
        Host.Run(1);
        Assert.Equal(1, called);
        Assert.Equal(1f, black.Group.alpha);
        Assert.True(black.IsVisible);
        Assert.Empty(errors);
    }

    [Fact]
    public void MessageBoxAnswerReachesItsCallback()
    {
        var box = Make<MessageBoxDialog>();
        var answers = new List<bool>();

        // Long overload with a cancel label; OnOK must answer true and hide the box at once, with
        // no frame stepped in between.
        box.Show("Title", "OK", "Message", answers.Add, false, null, false, 0, false, false, true, "Cancel");
        Host.Frame();
        box.OnOK();
        Assert.False(box.IsVisible);

        // Short overload, answered with Escape, which must give false; two frames are stepped
        // before the box is checked hidden.
        box.Show("Title", "OK", "Message", answers.Add);
        Host.KeyDown(KeyCode.Escape);
        Host.Frame();
        Host.Frame();

        Assert.Equal(new[] { true, false }, answers);
        Assert.False(box.IsVisible);
        Assert.Empty(errors);
    }

    [Fact]
    public void ZipRoundTripsText()
    {
        // The non-ASCII characters test the round trip, and the 500 repeated x's make the text
        // compressible, so the packed form must also be shorter.
        string text = "{\"Level\":12,\"Name\":\"Détective 探偵\"}" + new string('x', 500);

        string packed = Zip.CompressToString(text);

        Assert.True(packed.Length < text.Length);
        Assert.Equal(text, Zip.Decompress(packed));
    }

    [Fact]
    public void CustomAnalyticsLogRaisesLogEventWithNameValuePairs()
    {
        var events = new List<(string, List<string>)>();
        System.Action<string, List<string>> handler = (name, parameters) => events.Add((name, parameters));
        // LogEvent is static, so the handler is removed in finally, which keeps it from seeing
        // events raised by later tests.
        CustomAnalytics.LogEvent += handler;
        try
        {
            // The arguments after the name must arrive in order as one list; an event logged with
            // no arguments must arrive with an empty list, since Assert.Empty would throw on null.
            CustomAnalytics.Log("level_failed", "lvl", "3");
            CustomAnalytics.Log("rated_YES");
        }
        finally
        {
            CustomAnalytics.LogEvent -= handler;
        }

        Assert.Equal(2, events.Count);
        Assert.Equal("level_failed", events[0].Item1);
        Assert.Equal(new[] { "lvl", "3" }, events[0].Item2);
        Assert.Equal("rated_YES", events[1].Item1);
        Assert.Empty(events[1].Item2);
    }
}
