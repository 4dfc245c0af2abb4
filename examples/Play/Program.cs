// The start: registers the scenes, loads `Start` (or the scene named on the command line), runs
// frames and reads one command a line from standard input. `help` lists the commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    const string Help = "commands: wait SECONDS | tap X Y | click BUTTON | call OBJECT METHOD [ARG] | back | board | screen | gui [N] | quit";

    public static void Main(string[] args)
    {
        Scenes.Register();
        Engine.LoadScene(args.Length > 0 ? args[0] : "Start");
        Engine.Step();
        Console.WriteLine(Help);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            Console.WriteLine(Run(words));
        }
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Runs one command and returns what it shows.</summary>
    public static string Run(string[] words)
    {
        switch (words[0])
        {
            case "wait": Engine.Run(F(words[1])); return "";
            case "tap": Engine.Tap(F(words[1]), F(words[2])); Engine.Step(); return "";
            case "back": Engine.PressKey(KeyCode.Escape); Engine.Step(); return "";
            case "click":
                var button = Engine.Objects.Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null && b.name == words[1] && b.Clickable);
                if (button == null) return "no clickable button " + words[1];
                button.Click(); Engine.Step(); return "";
            case "call":
                var target = Engine.Objects.FirstOrDefault(g => g.name == words[1]);
                if (target == null) return "no object " + words[1];
                target.SendMessage(words[2], words.Length > 3 ? words[3] : null); Engine.Step(); return "";
            case "board": return Board();
            case "screen": return Screen();
            case "gui":
                if (words.Length > 1) { Engine.PressGui(int.Parse(words[1])); Engine.Step(); }
                return string.Join("\n", Engine.GuiButtons.Select((b, i) => i + ": [" + b + "]")) + "\ntext: " + Engine.GuiText;
            case "quit": Application.Quit(); return "";
            default: return Help;
        }
    }

    /// <summary>Each live tile: row, column, id and the screen point to tap.</summary>
    public static string Board()
    {
        var cam = Camera.main;
        var units = Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Unit>())
            .Where(u => u != null && u.UnitReference != null && u.GetComponent<Collider>().enabled)
            .OrderBy(u => u.TableY).ThenBy(u => u.TableX).ToList();
        if (cam == null || units.Count == 0) return "no tiles";
        return string.Join("\n", units.Select(u =>
        {
            var p = cam.WorldToScreenPoint(u.transform.position);
            return $"row {u.TableY} col {u.TableX} id {u.UnitID} at {p.x:0} {p.y:0}" + (u.BackgoundFocus.activeSelf ? " (marked)" : "");
        }));
    }

    public static string Screen()
    {
        var live = Engine.Objects.Where(g => g.activeInHierarchy).ToList();
        var app = Pi.G.App;
        var lines = new System.Collections.Generic.List<string> { "scene: " + Application.loadedLevelName };
        var activities = live.Select(g => g.GetComponent<Pi.PiActivity>()).Where(a => a != null).Select(a => a.GetType().Name);
        lines.Add("activities: " + string.Join(", ", activities));
        foreach (var g in live)
        {
            var label = g.GetComponent<UILabel>();
            if (label != null && label.enabled && !string.IsNullOrEmpty(label.text)) lines.Add("label " + g.name + ": " + label.text);
            var text = g.GetComponent<GUIText>();
            if (text != null && !string.IsNullOrEmpty(text.text)) lines.Add("text " + g.name + ": " + text.text);
            var sprite = g.GetComponent<UISprite>();
            if (sprite != null) lines.Add("bar " + g.name + ": " + sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            var image = g.GetComponent<SpriteRenderer>()?.sprite ?? g.GetComponent<UI2DSprite>()?.sprite2D;
            if (image != null && g.GetComponent<Unit>() == null && g.transform.parent?.GetComponent<Unit>() == null) lines.Add("sprite " + g.name + ": " + image.name);
        }
        lines.Add("buttons: " + string.Join(" ", live.Select(g => g.GetComponent<Button>()).Where(b => b != null && b.Clickable).Select(b => b.name)));
        return string.Join("\n", lines);
    }
}
