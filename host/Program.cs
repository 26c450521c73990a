// The start: plays the engine's and the scene's part on the engine stand-in. It builds scene 0,
// reads typed commands from standard input and prints what the screen shows after each.
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const string Usage = "commands: click NAME | move X Y | mouse X Y | press fire3 | press jump | wait N";
    static readonly string[] Slots = { "weapon1", "weapon2", "passive1", "passive2", "passive3", "passive4", "passive5", "active" };

    public static void Main()
    {
        Start();
        Console.WriteLine(Usage);
        Console.WriteLine(Screen());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                if (!Do(line)) Console.WriteLine(Usage);
            }
            catch (Exception e) when (e is FormatException or IndexOutOfRangeException)
            {
                Console.WriteLine(Usage);
            }
            Console.WriteLine(Screen());
        }
    }

    /// <summary>Registers the builder of scene 0 and loads it.</summary>
    public static void Start()
    {
        SceneManager.sceneBuilder = Scene0.Build;
        SceneManager.LoadScene(0);
    }

    /// <summary>One typed command; false when it is not one. A click or a press takes a frame.</summary>
    public static bool Do(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words.FirstOrDefault())
        {
            case "click":
                // The pointer lands on the topmost active button there: a child is drawn over its parent.
                GameObject.Find(words[1])?.GetComponentsInChildren<Button>().LastOrDefault()?.Click();
                Engine.Frame();
                return true;
            case "move":
                Input.SetAxis("Horizontal", Number(1));
                Input.SetAxis("Vertical", Number(2));
                return true;
            case "mouse":
                Input.mousePosition = new Vector3(Number(1), Number(2), 0);
                return true;
            case "press" when words[1] is "fire3" or "jump":
                Input.Press(words[1] == "jump" ? "Jump" : "Fire3");
                Engine.Frame();
                return true;
            case "wait":
                for (int i = 0; i < (int)Number(1); i++) Engine.Frame();
                return true;
        }
        return false;
    }

    /// <summary>What the screen shows, read from the UI, the sprites and the sounds heard since the last call.</summary>
    public static string Screen()
    {
        var s = new StringBuilder();
        if (Find<Text>("Time") is { } time)
        {
            s.AppendLine($"{Find<Text>("Level").text}  {Find<Text>("Kill").text}  {time.text}  exp {Bar(Find<Slider>("Exp"))}  hp {Bar(Find<Slider>("Health"))}");
            if (Find<Slider>("HealthE") is { } boss)
                s.AppendLine($"boss {Bar(boss)} {(boss.transform.localScale.y == 1 ? "full" : "half")} height");
        }
        var panel = GameObject.Find("LevelUp");
        if (panel != null && panel.transform.localScale.x != 0)
            for (int i = 1; i <= 3; i++)
                s.AppendLine($"option{i}: {GameObject.Find("option" + i).GetComponentsInChildren<Text>()[0].text}");
        if (GameObject.Find("Inventory") != null)
            s.AppendLine(string.Join("  ", Slots.Select(Slot)));
        if (GameObject.Find("Result") != null)
            s.AppendLine(GameObject.Find("Victory") != null ? "VICTORY  [retry]" : "DEFEAT  [retry]");
        if (GameObject.Find("Select") is { } select)
            s.AppendLine("select: " + string.Join(", ", select.GetComponentsInChildren<Button>().Where(b => b.gameObject.name != "lock")
                .Select(b => b.gameObject.name + (b.GetComponentsInChildren<Button>().Length > 1 ? " (locked)" : ""))));
        var camera = Camera.main;
        s.AppendLine($"heard: {string.Join(", ", AudioSource.heard)}  music: {(GameObject.Find("BgmPlayer").GetComponent<AudioSource>().isPlaying ? "on" : "off")}"
            + (camera.GetComponent<AudioHighPassFilter>().enabled ? ", muffled" : ""));
        AudioSource.heard.Clear();
        s.Append(Map(camera));
        return s.ToString();
    }

    static T Find<T>(string name) => GameObject.Find(name) is { } o ? o.GetComponent<T>() : default;

    static string Bar(Slider slider)
    {
        int full = Math.Clamp((int)MathF.Round(slider.value * 10), 0, 10);
        return "[" + new string('#', full) + new string('-', 10 - full) + "]";
    }

    /// <summary>Icon, level text, "*" when held (icon fully opaque) and "!" when it can be clicked.</summary>
    static string Slot(string name)
    {
        var slot = GameObject.Find(name);
        var icon = slot.GetComponentsInChildren<Image>()[1];
        string held = name.StartsWith("weapon") && icon.color.a == 1 ? "*" : "";
        string clickable = slot.GetComponent<Button>().interactable ? "!" : "";
        return $"{name}:{icon.sprite?.name}/{slot.GetComponentsInChildren<Text>()[0].text}{held}{clickable}";
    }

    /// <summary>The camera's view, two columns a unit: a letter for each sprite by the name of its
    /// animation or image (H hero, E enemy, B boss, * shot, o enemy shot), lower case while tinted.</summary>
    static string Map(Camera camera)
    {
        const int columns = 40, rows = 16;
        var cells = Enumerable.Range(0, rows).Select(_ => new string('.', columns).ToCharArray()).ToArray();
        var c = camera.transform.position;
        foreach (var r in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
        {
            string name = r.GetComponent<Animator>()?.runtimeAnimatorController?.name ?? r.sprite?.name;
            var p = r.transform.position;
            int x = (int)MathF.Floor((p.x - c.x + 10) * 2), y = (int)MathF.Floor(c.y + 8 - p.y);
            if (string.IsNullOrEmpty(name) || x < 0 || x >= columns || y < 0 || y >= rows || cells[y][x] != '.') continue;
            bool tinted = r.color.r != 1 || r.color.g != 1;
            cells[y][x] = tinted ? char.ToLower(name[0]) : name[0];
        }
        return string.Join("\n", cells.Select(row => new string(row)));
    }
}
