using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the host as a player does and drives it with the host's own commands.</summary>
static class Play
{
    public static string Prefs;

    /// <summary>A first start with a fresh preferences file, unless keepPrefs.</summary>
    public static void Start(bool keepPrefs = false, params string[] args)
    {
        if (!keepPrefs) Prefs = Path.GetTempFileName();
        Program.Start(args.Concat(new[] { "--prefs", Prefs }).ToArray());
        UnityEngine.Random.InitState(7);
        Engine.ThrowErrors();
    }

    /// <summary>Runs the commands and fails on the first exception a script threw.</summary>
    public static string Do(params string[] commands)
    {
        string output = string.Concat(commands.Select(Program.Run));
        Engine.ThrowErrors();
        return output;
    }

    /// <summary>From a first start, answers no to Play Services, runs the menu commands and plays until the clock starts.</summary>
    public static BoardManager Match(string difficulty = "easy", params string[] menu)
    {
        Start();
        Do("click no");
        Do(menu);
        Do("click " + difficulty, "click play", "wait 3.7");
        Assert.True(Board.gameHasStarted);
        return Board;
    }

    public static GameGeneralManager Manager => GameGeneralManager.gameGeneralManager;
    public static BoardManager Board => Singleton<BoardManager>.Instance;
    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public static T Get<T>(object target, string field) => (T)Member(target, field).GetValue(target);
    public static void Set(object target, string field, object value) => Member(target, field).SetValue(target, value);
    public static object Call(object target, string method, params object[] args) => target.GetType()
        .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        .First(m => m.Name == method && m.GetParameters().Length == args.Length && !m.IsGenericMethod).Invoke(target, args);

    static FieldInfo Member(object target, string field) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    public static string Word(string language, int number) => WordsContainer.Load("Translations/" + language).Words[number].NameId;

    public static string Text(string name) => GameObject.Find(name)?.GetComponent<UnityEngine.UI.Text>().text;
    public static bool Shown(string name) => GameObject.Find(name) != null;

    /// <summary>The seats that hold a piece on the board, in seat order.</summary>
    public static int[] Used() => Enumerable.Range(0, Board.board.Seats.Length).Where(i => Board.board.Seats[i].used).ToArray();

    /// <summary>Taps the screen on a piece, where the show command places it.</summary>
    public static string Tap(int seat)
    {
        Vector3 at = Find<Camera>().WorldToScreenPoint(Board.board.Seats[seat].obj.transform.parent.position);
        return Do(FormattableString.Invariant($"tap {at.x} {at.y}"));
    }

    /// <summary>A seat holding the word to find, or one holding another piece.</summary>
    public static int Seat(bool matching) => Used().First(i => !Board.board.Seats[i].special &&
        (Board.board.Seats[i].obj.objectNumber == Board.selectedWordNumber) == matching);

    public static int Pref(string key) => File.ReadAllLines(Prefs).Select(l => l.Split('=')).Where(kv => kv[0] == key).Select(kv => int.Parse(kv[1])).Single();
}
