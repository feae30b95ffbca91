// The player's typed commands (click, type, key, hold, drag, wait, show, quit), each run in the input phase of a frame.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Turns one typed line per frame into engine calls and prints what is asked for. busyUntil and
/// held carry a wait or a held key across frames, and Program hands over the next line only once
/// Ready is true again.
/// </summary>
public sealed class Commands
{
    private readonly TextWriter output;
    /// <summary>
    /// Time.time at which the current wait or hold ends; wait and hold overwrite it.
    /// </summary>
    private float busyUntil;
    /// <summary>
    /// The key that a hold command pressed, kept so that Frame can release it; null while no key is
    /// held.
    /// </summary>
    private KeyCode? held;

    public Commands(TextWriter output)
    {
        this.output = output;
    }

    public bool Quit { get; private set; }

    /// <summary>False while a wait or hold is running: the next command waits for it.</summary>
    public bool Ready
    {
        get { return Time.time >= busyUntil; }
    }

    /// <summary>Starts the game as the engine does: a first frame loads the scene "Menu", a second starts its scripts.</summary>
    public static void StartGame()
    {
        Engine.Reset();
        Engine.AddScene("Menu", MenuScene.Build);
        SceneManager.LoadScene("Menu");
        Engine.Step(0);
        Engine.Step(0);
    }

    public void Frame(float deltaTime, string line)
    {
        // The held key is released before the new command runs, so a command handled in the same
        // frame finds the key already up.
        Engine.Step(deltaTime, () =>
        {
            if (held.HasValue && Ready)
            {
                Input.HoldKey(held.Value, false);
                held = null;
            }
            if (!string.IsNullOrWhiteSpace(line))
            {
                Execute(line.Trim());
            }
        });
    }

    private void Execute(string line)
    {
        // The line splits into at most three parts: the command, a first argument and the unsplit
        // rest. So "type field hello world" keeps "hello world" as one text, and "drag Card1 10
        // 20" keeps "10 20" for its own split.
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // key, hold and wait name no object. click and show take everything after the command
        // word, so "click Main Camera" looks up "Main Camera". type and drag take only the second
        // word. A lone word gives null, which lets a bare "show" print every root.
        string name = words.Length < 2 || words[0] == "key" || words[0] == "hold" || words[0] == "wait" ? null : words[0] == "click" || words[0] == "show" ? line[words[0].Length..].Trim() : words[1];
        GameObject target = name != null ? Named(name) : null;
        // Any command that names an object, known or not, stops here when no active object has
        // that name, before the switch is reached.
        if (name != null && target == null)
        {
            output.WriteLine("no active object named " + name);
            return;
        }
        switch (words[0])
        {
            case "click":
                Engine.Click(target);
                break;
            case "type":
                // Without a third word the field is emptied.
                target.GetComponent<TMP_InputField>().text = words.Length > 2 ? words[2] : "";
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                break;
            case "hold":
                held = Enum.Parse<KeyCode>(words[1]);
                Input.HoldKey(held.Value, true);
                // The key stays down until Time.time reaches busyUntil; Frame then releases it.
                busyUntil = Time.time + Number(words[2]);
                break;
            case "drag":
                string[] point = words[2].Split(' ');
                Engine.Drag(target, new Vector2(Number(point[0]), Number(point[1])));
                break;
            case "wait":
                busyUntil = Time.time + Number(words[1]);
                break;
            case "show":
                // A named object prints its own subtree; otherwise every active root prints in
                // Engine.Objects order.
                foreach (GameObject root in target != null ? new[] { target } : Engine.Objects.Where(g => g.transform.parent == null && g.activeInHierarchy).ToArray())
                {
                    Show(root, 0);
                }
                break;
            case "quit":
                Quit = true;
                break;
            default:
                output.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>The first active object of that name; NAME#2 the second.</summary>
    private static GameObject Named(string name)
    {
        // "Dice#2" gives hash 4, skip 1 and name "Dice", so the second active "Dice" is returned;
        // "Dice" alone or "Dice#1" skip nothing. A '#' in first position is kept as part of the
        // name, since hash must be above 0.
        int hash = name.LastIndexOf('#');
        int skip = hash > 0 ? int.Parse(name[(hash + 1)..]) - 1 : 0;
        name = hash > 0 ? name[..hash] : name;
        return Engine.Objects.Where(g => g.activeInHierarchy && g.name == name).Skip(skip).FirstOrDefault();
    }

    private static float Number(string text)
    {
        // Invariant culture makes "0.5" parse the same whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>What a person would see of an object, one line, then its active children indented.</summary>
    private void Show(GameObject go, int depth)
    {
        // Two spaces of indent per level of depth.
        StringBuilder line = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
        TMP_Text text = go.GetComponent<TMP_Text>();
        if (text != null)
        {
            line.Append(" \"").Append(text.text).Append('"');
            if (text.shownMesh != null)
            {
                // One y value per four vertices, the first of each quad, with at most one decimal.
                // Adding 0f turns -0 into 0, so "-0" is never printed.
                line.Append(" wave=").Append(string.Join(" ", text.shownMesh.vertices.Where((v, i) => i % 4 == 0).Select(v => (v.y + 0f).ToString("0.#", CultureInfo.InvariantCulture))));
            }
        }
        TMP_InputField field = go.GetComponent<TMP_InputField>();
        if (field != null)
        {
            line.Append(" input \"").Append(field.text).Append('"');
        }
        // The Image's sprite is used when it has one, otherwise the SpriteRenderer's.
        Sprite sprite = go.GetComponent<Image>()?.sprite ?? go.GetComponent<SpriteRenderer>()?.sprite;
        if (sprite != null)
        {
            line.Append(" sprite=").Append(sprite.name);
        }
        if (go.GetComponent<Image>() is Image image && !image.enabled)
        {
            line.Append(" hidden");
        }
        if (go.GetComponent<Button>() is Button button)
        {
            line.Append(button.interactable ? " button" : " button not interactable");
        }
        // The offset is printed only when it is not at the origin, so unmoved UI objects keep
        // short lines.
        if (go.transform is RectTransform rect && (rect.anchoredPosition.x != 0 || rect.anchoredPosition.y != 0))
        {
            line.Append(" at=").Append(rect.anchoredPosition);
        }
        // Objects without a RectTransform print their world position and Euler angles instead.
        if (!(go.transform is RectTransform))
        {
            line.Append(" position=").Append(go.transform.position).Append(" rotation=").Append(go.transform.eulerAngles);
        }
        if (go.GetComponent<Rigidbody>() is Rigidbody body)
        {
            line.Append(" angularVelocity=").Append(body.angularVelocity);
        }
        if (go.GetComponent<Renderer>() is Renderer renderer)
        {
            foreach (var value in renderer.material.floats)
            {
                // Every float of the material, with at most three decimals and the same -0
                // handling as the wave values.
                line.Append(' ').Append(value.Key).Append('=').Append((value.Value + 0f).ToString("0.###", CultureInfo.InvariantCulture));
            }
        }
        output.WriteLine(line);
        // Inactive children, and so their whole subtrees, are left out.
        foreach (Transform child in go.transform)
        {
            if (child.gameObject.activeInHierarchy)
            {
                Show(child.gameObject, depth + 1);
            }
        }
    }
}
