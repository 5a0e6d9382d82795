// The example host: it does Unity's part for the scripts, loads the level, takes a player's commands and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    // A key is pressed for one frame and released in the next, before the next command.
    private const float KeyRelease = 1.5f / 60;

    private readonly TextWriter _output;
    /// <summary>
    /// Holds the last value seen for each watched thing, so Report prints only what differs. Keys
    /// are game objects, components, or value tuples such as (text, "colour") and (animator,
    /// parameter); tuples with equal parts match the entry from an earlier call.
    /// </summary>
    private readonly Dictionary<object, string> _shown = new Dictionary<object, string>();

    public Host(RuntimePlatform platform, TextWriter output)
    {
        _output = output;
        Engine.Reset();
        Engine.Output = output;
        Application.platform = platform;
        Level.Build();
        // Records the screen as Level built it without printing anything. The first Frame then
        // prints only what loading and the first frame changed.
        Report(false);
        Engine.Load();
        // Runs a zero-length first frame so the scripts' first changes are printed before any
        // command is read.
        Frame(0);
    }

    /// <summary>Runs one command; answers the seconds to wait before the next one, or -1 to quit.</summary>
    public float Command(string line)
    {
        // Splits into at most three words, and the last one keeps the rest of the line. For
        // example, "type InputField Ann Lee" gives "type", "InputField" and "Ann Lee". A blank
        // line gives no words, and FirstOrDefault then yields null.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                return 0;
            case "left":
            case "right":
                // "left" sets the Horizontal axis to -1 and "right" sets it to +1.
                Input.SetAxis("Horizontal", words[0] == "left" ? -1 : 1);
                return KeyRelease;
            case "submit":
            case "cancel":
                Input.SetAxis(words[0] == "submit" ? "Submit" : "Cancel", 1);
                return KeyRelease;
            // Needs both coordinates. With one, or none, the command falls through to the
            // unknown-command message.
            case "touch" when words.Length == 3:
                Input.BeginTouch(Number(words[1]), Number(words[2]));
                return 0;
            case "click" when words.Length >= 2:
                // Substring(6) drops "click" and the space after it from the trimmed line, so a
                // button name keeps its inner spaces. For example, "click  Button_Quit" gives
                // "Button_Quit" after the second Trim.
                Click(line.Trim().Substring(6).Trim());
                // The quit button's handler sets QuitRequested, and -1 then tells Program to stop.
                return Level.QuitRequested ? -1 : 0;
            case "type" when words.Length >= 2:
                // "type Name" with no text empties the field.
                Type(words[1], words.Length == 3 ? words[2] : string.Empty);
                return 0;
            case "wait" when words.Length == 2:
                // "wait 2" answers 2, and Program then runs about 120 frames before it reads the
                // next command.
                return Number(words[1]);
            case "look":
                Look();
                return 0;
            case "quit":
                return -1;
            default:
                _output.WriteLine("Unknown command: " + line.Trim());
                return 0;
        }
    }

    /// <summary>Runs one frame and prints what it changed on the screen.</summary>
    public void Frame(float deltaTime)
    {
        Engine.Frame(deltaTime);
        Report(true);
    }

    private static float Number(string text)
    {
        // Invariant culture makes "0.5" parse with a dot whatever the machine's locale. Text that
        // is not a number makes float.Parse throw.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private void Click(string name)
    {
        // Takes the first object of that name that is active in the hierarchy and has a Button. A
        // button under a hidden window is passed over.
        Button button = Engine.All().Where(go => go.name == name && go.activeInHierarchy).Select(go => go.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (button == null)
        {
            _output.WriteLine("No button " + name + " is shown");
        }
        else if (!button.interactable)
        {
            _output.WriteLine(name + " is not interactable");
        }
        else
        {
            try
            {
                button.onClick();
            }
            catch (Exception e)
            {
                // As in Unity, an exception in a handler is logged and the game goes on.
                _output.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }
    }

    private void Type(string name, string text)
    {
        InputField field = Engine.All().Where(go => go.name == name && go.activeInHierarchy).Select(go => go.GetComponent<InputField>()).FirstOrDefault(f => f != null);
        if (field == null)
        {
            _output.WriteLine("No input field " + name + " is shown");
        }
        else
        {
            field.text = text;
        }
    }

    /// <summary>Prints each active object of the world outside the Canvas, with its position.</summary>
    private void Look()
    {
        // Takes only root objects, leaves out the screen's Canvas, and skips roots that are hidden
        // themselves.
        foreach (GameObject root in Engine.All().Where(go => go.transform.parent == null && go.name != "Canvas" && go.activeSelf).ToList())
        {
            Look(root.transform, 0);
        }
    }

    private void Look(Transform transform, int depth)
    {
        // Indents two spaces per level of depth, then prints the name and the transform's
        // position.
        _output.WriteLine(new string(' ', depth * 2) + transform.name + " " + transform.position);
        foreach (Transform child in transform)
        {
            // A hidden child is skipped together with everything under it.
            if (child.gameObject.activeSelf)
            {
                Look(child, depth + 1);
            }
        }
    }

    /// <summary>Prints each window or button shown or hidden, each text, colour and sprite changed, each animator's change, and the sound.</summary>
    private void Report(bool print)
    {
        // The Canvas is found by name. IsUnder starts from the parent, so the Canvas itself is
        // never reported.
        GameObject canvas = Engine.All().FirstOrDefault(go => go.name == "Canvas");
        List<string> lines = new List<string>();
        foreach (GameObject gameObject in Engine.All().Where(go => IsUnder(go, canvas)))
        {
            // Must be read before the Changed call below adds the object. An object seen for the
            // first time has its values recorded but mostly not printed.
            bool known = _shown.ContainsKey(gameObject);
            string name = gameObject.name;
            // Changed is called before the && so the active state is always recorded, even on the
            // first sighting, which prints nothing.
            bool shownOrHidden = Changed(gameObject, gameObject.activeSelf.ToString()) && known;
            if (shownOrHidden)
            {
                lines.Add((gameObject.activeSelf ? "+" : "-") + name);
            }
            Animation animation = gameObject.GetComponent<Animation>();
            // Reports an animation only in the report where it starts playing. It is left out when
            // the same report already shows the object appearing or vanishing.
            if (animation != null && Changed(animation, animation.isPlaying.ToString()) && animation.isPlaying && known && !shownOrHidden)
            {
                lines.Add(name + " animates");
            }
            InputField field = gameObject.GetComponent<InputField>();
            if (field != null && Changed(field, field.text) && known)
            {
                lines.Add(name + ": " + field.text);
            }
            Text text = gameObject.GetComponent<Text>();
            // On first sight, a label is printed only if it is not empty. Line breaks print as " |
            // ", so "a\nb" shows as "Name: a | b".
            if (text != null && Changed(text, text.text) && (known || text.text != string.Empty))
            {
                lines.Add(name + ": " + text.text.Replace("\n", " | "));
            }
            // Keyed by a tuple so the colour does not overwrite the entry that the Text component
            // itself keys for its string. Opaque black is not printed on first sight.
            if (text != null && Changed((text, "colour"), text.color.ToString()) && (known || text.color != new Color(0, 0, 0, 1)))
            {
                lines.Add(name + " colour: " + text.color);
            }
            Image image = gameObject.GetComponent<Image>();
            // The sprite's name, or "none", has just been stored by Changed, so it is read back
            // from _shown.
            if (image != null && Changed(image, image.sprite == null ? "none" : image.sprite.name) && known)
            {
                lines.Add(name + " sprite: " + _shown[image]);
            }
            Animator animator = gameObject.GetComponent<Animator>();
            if (animator != null)
            {
                foreach (string parameter in animator.parameters.ToList())
                {
                    // Bool parameters are printed even on first sight, since there is no known
                    // check; the constructor's silent pass still keeps them out of the output.
                    if (Changed((animator, parameter), animator.GetBool(parameter).ToString()))
                    {
                        lines.Add(name + ": " + parameter + " = " + animator.GetBool(parameter));
                    }
                }
                foreach (string trigger in animator.triggers)
                {
                    lines.Add(name + ": " + trigger);
                    // Resetting after printing makes each trigger appear once.
                    animator.ResetTrigger(trigger);
                }
            }
        }
        // Audio sources anywhere are reported, not only those under the Canvas. Changed runs
        // before print so the silent pass records their state too.
        foreach (AudioSource audio in Engine.All().Select(go => go.GetComponent<AudioSource>()).Where(a => a != null))
        {
            if (Changed(audio, audio.isPlaying + " " + audio.mute) && print)
            {
                lines.Add(audio.name + ": " + (audio.isPlaying ? "playing" : "stopped") + (audio.mute ? ", muted" : ""));
            }
        }
        // With print false, every Changed call above has still stored its value; only the output
        // is held back.
        if (print)
        {
            lines.ForEach(_output.WriteLine);
        }
    }

    private bool Changed(object key, string value)
    {
        // A key not yet seen counts as changed. The new value is stored either way.
        bool changed = !_shown.TryGetValue(key, out string before) || before != value;
        _shown[key] = value;
        return changed;
    }

    private static bool IsUnder(GameObject gameObject, GameObject canvas)
    {
        // Starts from the parent and climbs to the root, so an object counts only when the Canvas
        // is one of its ancestors.
        for (Transform t = gameObject.transform.parent; t != null; t = t.parent)
        {
            if (t.gameObject == canvas)
            {
                return true;
            }
        }
        return false;
    }
}
