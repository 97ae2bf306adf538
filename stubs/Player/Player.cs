// Stands in for the Unity player, the host program: it registers the scenes, loads "MainMenu", runs the
// frames and turns typed commands into the calls that Unity would make on taps, drags and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Player
{
    public Player()
    {
        EngineHost.Reset();
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        EngineHost.RunFrame();
    }

    public static void Main()
    {
        Console.OutputEncoding = new UTF8Encoding(false);
        Player player = new Player();
        string line;

        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(player.Execute(line));
        }
    }

    /// <summary>
    /// Runs one command and the frame after it; returns what it prints.
    /// </summary>
    public string Execute(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return string.Empty;
        }

        string rest = string.Join(" ", words.Skip(1));
        string output = string.Empty;

        try
        {
            switch (words[0])
            {
                case "show":
                    output = Show();
                    break;
                case "click":
                    output = Click(rest);
                    break;
                case "drag":
                    output = Drag(words.Skip(1).ToArray());
                    break;
                case "slider":
                    output = WithLastWord(words, (target, value) => target.GetComponent<Slider>().value =
                        float.Parse(value, CultureInfo.InvariantCulture));
                    break;
                case "toggle":
                    output = WithLastWord(words, (target, value) => target.GetComponent<Toggle>().isOn = value == "on");
                    break;
                case "key":
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                    break;
                case "wait":
                    EngineHost.RunFor(float.Parse(rest, CultureInfo.InvariantCulture));
                    return string.Empty;
                case "quit":
                    Application.Quit();
                    return string.Empty;
                default:
                    return "unknown command: " + words[0] + "\n";
            }

            string scene = SceneManager.LoadedSceneName;
            EngineHost.RunFrame();
            if (SceneManager.LoadedSceneName != scene)
            {
                // a scene loaded at the end of the frame is drawn once its first frame has run Start
                EngineHost.RunFrame();
            }
        }
        catch (Exception e)
        {
            output += "error: " + e.Message + "\n";
            Console.Error.WriteLine(e);
        }

        return output;
    }

    private string Click(string name)
    {
        GameObject target = Find(name);
        Button button = target.GetComponent<Button>();

        if (button != null)
        {
            // Calls the listeners directly. In Unity a tap reaches them only through Button's own
            // click handling, which does nothing while the button is inactive or not interactable.
            button.onClick.Invoke();
            return string.Empty;
        }

        IPointerDownHandler[] handlers = target.GetComponents<IPointerDownHandler>();
        if (handlers.Length == 0)
        {
            return "nothing to click on " + target.name + "\n";
        }

        foreach (IPointerDownHandler handler in handlers)
        {
            // Every pointer-down handler on the named object gets an event with no position. In
            // Unity only the object hit by the pointer's raycast gets the event, with the
            // pointer's screen position filled in.
            handler.OnPointerDown(new PointerEventData());
        }

        return string.Empty;
    }

    // drag NAME TARGET: both names may hold spaces, so the first split that names two objects counts
    private string Drag(string[] words)
    {
        for (int split = 1; split < words.Length; split++)
        {
            GameObject dragged = FindOrNull(string.Join(" ", words.Take(split)));
            GameObject target = FindOrNull(string.Join(" ", words.Skip(split)));

            if (dragged != null && target != null)
            {
                return Drag(dragged, target);
            }
        }

        throw new ArgumentException("drag needs two objects on screen: " + string.Join(" ", words));
    }

    private string Drag(GameObject dragged, GameObject target)
    {
        Vector3 destination = target.transform.position;
        BoxCollider2D collider = target.GetComponent<BoxCollider2D>();

        if (collider != null)
        {
            Vector3 scale = target.transform.localScale;
            destination += new Vector3(collider.offset.x * scale.x, collider.offset.y * scale.y, 0);
        }

        Camera camera = Camera.main;
        Vector2 from = camera.WorldToScreenPoint(dragged.transform.position);
        Vector2 to = camera.WorldToScreenPoint(destination);

        PointerEventData eventData = new PointerEventData { position = from };
        foreach (IBeginDragHandler handler in dragged.GetComponents<IBeginDragHandler>())
        {
            handler.OnBeginDrag(eventData);
        }

        eventData = new PointerEventData { position = to, delta = to - from };
        foreach (IDragHandler handler in dragged.GetComponents<IDragHandler>())
        {
            // A single OnDrag carries the whole movement. Unity sends OnDrag on each frame the
            // pointer moves, and starts a drag only after the pointer passes the event system's
            // drag threshold.
            handler.OnDrag(eventData);
        }

        foreach (IEndDragHandler handler in dragged.GetComponents<IEndDragHandler>())
        {
            // No OnDrop is sent to the object under the pointer, although Unity's event system
            // sends one just before OnEndDrag.
            handler.OnEndDrag(eventData);
        }

        return string.Empty;
    }

    private string WithLastWord(string[] words, Action<GameObject, string> apply)
    {
        apply(Find(string.Join(" ", words.Skip(1).Take(words.Length - 2))), words[words.Length - 1]);
        return string.Empty;
    }

    private static GameObject Find(string name)
    {
        GameObject found = FindOrNull(name);
        if (found == null)
        {
            throw new ArgumentException("no single object on screen named " + name);
        }

        return found;
    }

    // the object in sight of that name, else the one object in sight whose name contains it
    private static GameObject FindOrNull(string name)
    {
        List<GameObject> inSight = new List<GameObject>();
        foreach (GameObject root in EngineHost.RootObjects.ToArray())
        {
            CollectInSight(root.transform, inSight);
        }

        GameObject exact = inSight.FirstOrDefault(o => o.name == name);
        if (exact != null)
        {
            return exact;
        }

        List<GameObject> containing = inSight.FindAll(o => o.name.Contains(name));
        return containing.Count == 1 ? containing[0] : null;
    }

    private static void CollectInSight(Transform transform, List<GameObject> inSight)
    {
        if (!InSight(transform.gameObject))
        {
            return;
        }

        inSight.Add(transform.gameObject);
        foreach (Transform child in transform)
        {
            CollectInSight(child, inSight);
        }
    }

    // an object whose Animator hides it is out of sight, as a closed dialog is
    private static bool InSight(GameObject gameObject)
    {
        Animator animator = gameObject.GetComponent<Animator>();
        return gameObject.activeSelf && (animator == null || !animator.GetBool("hidden"));
    }

    public string Show()
    {
        StringBuilder screen = new StringBuilder();
        screen.Append("== ").Append(SceneManager.LoadedSceneName).Append(" ==\n");

        foreach (GameObject root in EngineHost.RootObjects.ToArray())
        {
            screen.Append(Show(root, 0));
        }

        return screen.ToString();
    }

    // the lines of the object and its children that show something, indented by depth
    private static string Show(GameObject shown, int depth)
    {
        if (!InSight(shown))
        {
            return string.Empty;
        }

        string own = Describe(shown);
        StringBuilder children = new StringBuilder();

        if (shown.GetComponent<CardController2>() == null && shown.GetComponent<Button>() == null)
        {
            foreach (Transform child in shown.transform)
            {
                children.Append(Show(child.gameObject, depth + 1));
            }
        }

        if (own == null && children.Length == 0)
        {
            return string.Empty;
        }

        return new string(' ', 2 * depth) + (own ?? shown.name) + "\n" + children;
    }

    private static string Describe(GameObject shown)
    {
        Animator animator = shown.GetComponent<Animator>();
        string pulsating = animator != null && animator.GetBool("pulsate") ? " (pulsating)" : string.Empty;

        CardController2 card = shown.GetComponent<CardController2>();
        if (card != null)
        {
            string face = card.foreSide.activeSelf
                ? " " + card.centerText.text + " " + ColorName(card.colorFill.color)
                : " face down";
            return "Card Id=" + card.card.Id + face + pulsating;
        }

        Button button = shown.GetComponent<Button>();
        if (button != null)
        {
            return shown.name + " [" + button.GetComponentInChildren<Text>().text + "]";
        }

        Slider slider = shown.GetComponent<Slider>();
        if (slider != null)
        {
            return shown.name + ": " + slider.value.ToString(CultureInfo.InvariantCulture);
        }

        Toggle toggle = shown.GetComponent<Toggle>();
        if (toggle != null)
        {
            return shown.name + ": " + (toggle.isOn ? "on" : "off");
        }

        Text text = shown.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text))
        {
            return shown.name + ": " + text.text;
        }

        if (shown.GetComponent<SpriteRenderer>() != null || pulsating.Length > 0)
        {
            return shown.name + pulsating;
        }

        return null;
    }

    private static string ColorName(Color color)
    {
        for (int i = 0; i < Scenes.CardColors.Length; i++)
        {
            Color known = Scenes.CardColors[i];
            if (Mathf.Approximately(known.r, color.r) && Mathf.Approximately(known.g, color.g)
                && Mathf.Approximately(known.b, color.b))
            {
                return Scenes.CardColorNames[i];
            }
        }

        return "no colour";
    }
}
