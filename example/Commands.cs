using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Assets.Scripts;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Ui;
using Assets.Scripts.Menu.Store;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start's commands: each one does what a player's touch (or a wait) would do and returns the text
/// to print.
/// </summary>
public static class Commands
{
    public const string Help =
        "commands: wait S | click NAME | press left|right | release | drag NAME DX | slide NAME VALUE | screen | quit";

    private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    public static string Execute(string line)
    {
        var parts = (line ?? "").Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return "";
        try
        {
            switch (parts[0].ToLowerInvariant())
            {
                case "wait" when parts.Length == 2 && TryNumber(parts[1], out var seconds) && seconds >= 0:
                    EngineHost.Run(seconds);
                    return "waited " + Format(seconds) + " s";
                case "click" when parts.Length == 2:
                    return Click(parts[1]);
                case "press" when parts.Length == 2 && (parts[1] == "left" || parts[1] == "right"):
                    return Press(parts[1]);
                case "release" when parts.Length == 1:
                    return Release();
                case "drag" when parts.Length == 3 && TryNumber(parts[2], out var dx):
                    return Drag(parts[1], dx);
                case "slide" when parts.Length == 3 && TryNumber(parts[2], out var value):
                    return Slide(parts[1], value);
                case "screen" when parts.Length == 1:
                    return Screen();
                case "quit" when parts.Length == 1:
                    EngineHost.Quit();
                    return "quit";
                default:
                    return "unknown command: " + line.Trim() + Environment.NewLine + Help;
            }
        }
        catch (Exception e)
        {
            return "error: " + e.GetType().Name + ": " + e.Message;
        }
    }

    // The active, interactable (and enabled) Button on an active object of that name.
    private static string Click(string name)
    {
        var buttons = Object.FindObjectsOfType<Button>().Where(b => b.gameObject.name == name).ToList();
        if (buttons.Count == 0) return "no button named " + name + " on screen";
        var button = buttons.FirstOrDefault(b => b.isActiveAndEnabled && b.interactable);
        if (button == null) return "button " + name + " is not interactable";
        button.onClick.Invoke();
        return "clicked " + name;
    }

    // The control area's left or right half, held down.
    private static string Press(string side)
    {
        var control = Object.FindObjectOfType<CharacterUiController>();
        var half = control == null ? null : Child(control.transform, side == "left" ? "ControlLeft" : "ControlRight");
        if (half == null || !half.gameObject.activeInHierarchy) return "the control area is not on screen";
        if (side == "left") control.OnLeftDown();
        else control.OnRightDown();
        return "pressed " + side;
    }

    private static string Release()
    {
        var control = Object.FindObjectOfType<CharacterUiController>();
        if (control == null) return "the control area is not on screen";
        control.OnUp();
        return "released";
    }

    // A finger drag on a store scroller: begin drag, move the content over a few frames, end drag.
    // The scroller then snaps to the item nearest its centre (wait to let it settle).
    private static string Drag(string name, float dx)
    {
        var scroll = Object.FindObjectsOfType<SnapScroll>().FirstOrDefault(s => s.gameObject.name == name);
        if (scroll == null) return "no scroller named " + name + " on screen";
        var scrollRect = scroll.GetComponent<ScrollRect>();
        const int frames = 10;
        scroll.Scrolling(true);
        for (var i = 0; i < frames; i++)
        {
            var content = scrollRect.content;
            content.localPosition += new Vector3(dx / frames, 0, 0);
            scrollRect.velocity = Vector2.zero;
            EngineHost.Frame();
        }
        scroll.Scrolling(false);
        return "dragged " + name + " by " + Format(dx) + ", over " + scroll.GetSelectedItem().Name;
    }

    private static string Slide(string name, float value)
    {
        var slider = Object.FindObjectsOfType<Slider>().FirstOrDefault(s => s.gameObject.name == name);
        if (slider == null) return "no slider named " + name + " on screen";
        if (!slider.interactable) return "slider " + name + " is not interactable";
        slider.value = value;
        return name + " = " + Format(slider.value);
    }

    // What the screen shows: the state, the ship, the visible world objects, the texts and the buttons.
    private static string Screen()
    {
        var sb = new StringBuilder();
        var controller = GameController.Instance;
        var state = controller != null && controller.GameStateManager.CurrentState != null
            ? controller.GameStateManager.CurrentState.GetName().ToString()
            : "none";
        sb.AppendLine("state: " + state);

        Transform ship = null;
        if (controller != null && controller.Character != null)
        {
            ship = controller.Character.Transform;
            var character = controller.Character.Character;
            var hidden = character != null && character.Parts.Length > 0 && !character.Parts[0].gameObject.activeSelf;
            sb.AppendLine("ship: " + Position(ship.position) + " heading " + Format(Heading(ship.eulerAngles.z)) +
                          " deg (0 = up, + = left)" + (hidden ? ", wrecked" : ""));
            var arrow = Arrow(ship);
            if (arrow != null) sb.AppendLine(arrow);
        }

        // Nothing is heard here, so the mixer's two exposed values stand for the music and the sound.
        var audio = Object.FindObjectOfType<AudioManager>();
        if (audio != null)
        {
            var mixer = (AudioMixer) typeof(AudioManager)
                .GetField("_mixer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(audio);
            mixer.GetFloat("MusicVolume", out var music);
            mixer.GetFloat("SoundVolume", out var sound);
            sb.AppendLine("mixer: MusicVolume " + Format(music) + " dB, SoundVolume " + Format(sound) + " dB");
        }

        // Visible renderers (the ship's own are summed up in its line), tagged ones first.
        var world = Object.FindObjectsOfType<Renderer>()
            .Where(r => (ship == null || !IsUnder(r.transform, ship)) && r.isVisible)
            .OrderBy(r => r.gameObject.tag == "Untagged" ? 1 : 0)
            .Select(r => "  " + Clean(r.gameObject.name) + " [" + r.gameObject.tag + "] " + Position(r.transform.position));
        sb.AppendLine("world:");
        foreach (var item in world) sb.AppendLine(item);

        sb.AppendLine("texts:");
        foreach (var text in Object.FindObjectsOfType<Text>())
            if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text))
                sb.AppendLine("  " + text.gameObject.name + ": " + text.text.Replace("\r", "").Replace("\n", " | "));

        var buttons = Object.FindObjectsOfType<Button>().Where(b => b.isActiveAndEnabled)
            .Select(b => b.interactable ? b.gameObject.name : b.gameObject.name + " (off)");
        sb.Append("buttons: " + string.Join(", ", buttons));
        return sb.ToString();
    }

    // The destination arrow, when it is shown: the fuel planet's distance and its side from the heading.
    private static string Arrow(Transform ship)
    {
        var finder = Object.FindObjectOfType<DestinationFinder>();
        if (finder == null) return null;
        var container = typeof(DestinationFinder).GetField("_destinationContainer", BindingFlags.Instance | BindingFlags.NonPublic)
            ?.GetValue(finder) as GameObject;
        var target = typeof(DestinationFinder).GetField("_fuelPoint", BindingFlags.Instance | BindingFlags.NonPublic)
            ?.GetValue(finder) as Transform;
        if (container == null || !container.activeInHierarchy || target == null) return null;
        var delta = target.position - ship.position;
        var bearing = Mathf.Atan2(-delta.x, delta.y) * Mathf.Rad2Deg;
        var turn = Mathf.DeltaAngle(ship.eulerAngles.z, bearing);
        var side = Mathf.Abs(turn) < 0.5f ? "straight ahead" : Format(Mathf.Abs(turn)) + " deg to the " + (turn > 0 ? "left" : "right");
        return "arrow: fuel planet " + Format(delta.magnitude) + " away, " + side;
    }

    private static bool IsUnder(Transform t, Transform root)
    {
        for (; t != null; t = t.parent)
            if (t == root) return true;
        return false;
    }

    private static Transform Child(Transform parent, string name)
    {
        for (var i = 0; i < parent.childCount; i++)
            if (parent.GetChild(i).name == name) return parent.GetChild(i);
        return null;
    }

    private static float Heading(float z)
    {
        z %= 360f;
        if (z > 180f) z -= 360f;
        if (z <= -180f) z += 360f;
        return z;
    }

    private static string Clean(string name)
    {
        return name.Replace("(Clone)", "");
    }

    private static string Position(Vector3 p)
    {
        return "(" + Format(p.x) + ", " + Format(p.y) + ")";
    }

    private static string Format(float value)
    {
        return (Math.Round(value, 1) + 0.0).ToString("0.#", Invariant); // + 0.0 turns -0 into 0
    }

    private static bool TryNumber(string text, out float value)
    {
        return float.TryParse(text, NumberStyles.Float, Invariant, out value);
    }
}
