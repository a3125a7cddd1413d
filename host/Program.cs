// The host: does Unity's part for the game's scripts on the engine stand-in. It loads the menu,
// runs frames of 1/30 s, and reads a player's commands from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public const float FrameTime = 1f / 30;

    public static void Main(string[] args)
    {
        Engine.Print = Console.WriteLine;
        Start(args);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string output = Run(line);
            if (output.Length > 0) Console.Write(output);
        }
        PlayerPrefs.Save();
    }

    /// <summary>Options: --lang NAME, --screen WxH, --prefs FILE, --offline.</summary>
    public static void Start(params string[] args)
    {
        Engine.Reset();
        Application.systemLanguage = SystemLanguage.English;
        PlayGamesPlatform.SignInFails = args.Contains("--offline");
        string prefs = "PlayerPrefs.txt";
        int width = 720, height = 1280;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            switch (args[i])
            {
                case "--lang": Application.systemLanguage = Enum.Parse<SystemLanguage>(args[i + 1]); break;
                case "--prefs": prefs = args[i + 1]; break;
                case "--screen":
                    string[] size = args[i + 1].Split('x');
                    width = int.Parse(size[0]);
                    height = int.Parse(size[1]);
                    break;
            }
        }
        Screen.SetDevice(width, height);
        PlayerPrefs.Open(prefs);
        Engine.Build(Scenes.Assets);
        Engine.RegisterScene(0, Scenes.Menu);
        Engine.RegisterScene(1, Scenes.Match);
        Engine.Load(0);
        Engine.Frame(FrameTime);
    }

    /// <summary>Runs one command and returns what it prints.</summary>
    public static string Run(string line)
    {
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        try
        {
            switch (words[0])
            {
                case "wait":
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return "";
                case "tap":
                    Input.Touch(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "click":
                    if (!Click(words[1])) return "no active button or toggle " + words[1] + "\n";
                    break;
                case "key":
                    Input.Press(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "rotate":
                    Screen.Rotate();
                    break;
                case "background":
                case "foreground":
                    Engine.Broadcast("OnApplicationPause", words[0] == "background");
                    break;
                case "show":
                    return Show();
                default:
                    return "unknown command: " + line + "\n";
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            return "bad command: " + line + "\n";
        }
        Engine.Frame(FrameTime);
        return "";
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    /// <summary>Presses an active button, or flips an active toggle, by its name.</summary>
    static bool Click(string name)
    {
        GameObject target = Live().FirstOrDefault(g => g.name == name && (g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null));
        if (target == null) return false;
        try
        {
            Toggle toggle = target.GetComponent<Toggle>();
            if (toggle != null) toggle.isOn = !toggle.isOn;
            else target.GetComponent<Button>().onClick.Invoke();
        }
        catch (Exception e)
        {
            Engine.Error(e);
        }
        return true;
    }

    static List<GameObject> Live() => Engine.Scene.Where(g => g.activeInHierarchy).ToList();

    /// <summary>The screen: scene, active texts, buttons and toggles, and the board's pieces.</summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendLine("scene " + Engine.CurrentScene + (Engine.CurrentScene == 0 ? " (menu)" : " (match)"));
        if (Engine.CurrentScene == 0) screen.AppendLine("  difficulty " + GameGeneralManager.gameGeneralManager.selectedGameType);
        foreach (GameObject g in Live())
        {
            Text text = g.GetComponent<Text>();
            Toggle toggle = g.GetComponent<Toggle>();
            if (text != null) screen.AppendLine($"  text {g.name}: \"{text.text}\"");
            if (g.GetComponent<Button>() != null) screen.AppendLine("  button " + g.name);
            if (toggle != null) screen.AppendLine($"  toggle {g.name}: {(toggle.isOn ? "on" : "off")}");
        }
        BoardManager manager = UnityEngine.Object.FindObjectOfType<BoardManager>();
        Camera camera = UnityEngine.Object.FindObjectOfType<Camera>();
        if (manager == null || manager.board.Seats == null) return screen.ToString();
        for (int seat = 0; seat < manager.board.Seats.Length; seat++)
        {
            BoardObject piece = manager.board.Seats[seat].obj;
            if (piece == null || !piece.gameObject.activeInHierarchy) continue;
            Vector3 at = camera.WorldToScreenPoint(piece.transform.parent.position);
            screen.AppendLine($"  piece seat {seat}: {piece.GetType().Name} {piece.objectNumber} {piece.svgRenderer.sprite?.name} at {at.x:0} {at.y:0}");
        }
        return screen.ToString();
    }
}
