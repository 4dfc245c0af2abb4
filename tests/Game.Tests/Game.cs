using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as examples/Play does and runs its commands; captures what it prints.</summary>
public static class Game
{
    public const int GeoPort = 18765;
    /// <summary>The country the GeoIP responder answers with; null closes the connection unanswered.</summary>
    public static string Country;
    /// <summary>A reply body sent as is instead of the country's, when set.</summary>
    public static string Body;
    static readonly StringWriter output = new StringWriter();

    static Game()
    {
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + GeoPort);
        var listener = new TcpListener(IPAddress.Loopback, GeoPort);
        listener.Start();
        new Thread(() =>
        {
            while (true)
                using (var client = listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    if (Country == null) continue;
                    string body = Body ?? GeoIPServer.Reply(Country, new GeoIP().Pass);
                    var bytes = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                    stream.Write(bytes, 0, bytes.Length);
                }
        }) { IsBackground = true }.Start();
        Console.SetOut(output);
    }

    static int _run;
    public static string Prefs => Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + "-" + _run + ".prefs");

    /// <summary>A new start: fresh preferences unless kept, first run unless told otherwise.</summary>
    public static void Start(string scene = "Start", bool firstRun = false, bool keepPrefs = false)
    {
        // G's events and variables start empty, as in a new process.
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
        var events = typeof(Pi.G).GetField("_eventDriven", flags);
        events.SetValue(null, Activator.CreateInstance(events.FieldType, true));
        ((System.Collections.IDictionary)typeof(Pi.G).GetField("_vars", flags).GetValue(null)).Clear();
        ((System.Collections.IDictionary)typeof(Pi.G).GetField("_varListeners", flags).GetValue(null)).Clear();
        if (!keepPrefs) File.Delete(Prefs);
        if (!keepPrefs) _run++;
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Prefs);
        if (!keepPrefs)
        {
            Scenes.Register();
            if (!firstRun) Pi.G.Preference.SetBool("PlayFirstTime", false);
            Social.Active = new UnityEngine.SocialPlatforms.LocalPlatform();
            if (SoundManager.IsMusicMuted()) SoundManager.MuteMusic(false);
            if (SoundManager.IsSFXMuted()) SoundManager.MuteSFX(false);
        }
        else Scenes.Register();
        Variables.LevelLoadDescriptor = null;
        Variables.CurrentLevel = null;
        AdmobPikachu.InterAdShowing = false;
        output.GetStringBuilder().Clear();
        Engine.LoadScene(scene);
        Engine.Step();
    }

    /// <summary>Start, then wait for the menu and set real or fake content.</summary>
    public static void ToMenu(bool real = true)
    {
        Start();
        Pi.G.Preference.SetBool("ShowRealContent", real);
        Engine.Run(6);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    /// <summary>From the menu into a Classic Normal game, ready for taps.</summary>
    public static PlayActivity ToClassic()
    {
        ToMenu();
        Do("click PlayButton"); Do("wait 1"); Do("click NormalButton"); Do("wait 4");
        return Find<PlayActivity>();
    }

    /// <summary>From the menu into a Frenzy game, ready for taps.</summary>
    public static PlayFrenzyActivity ToFrenzy()
    {
        ToMenu();
        Do("click PlayButton"); Do("wait 1"); Do("click FrenzyButton"); Do("wait 4");
        return Find<PlayFrenzyActivity>();
    }

    public static string Do(string command) => Program.Run(command.Split(' '));

    /// <summary>What was printed since the last call.</summary>
    public static string Printed()
    {
        string s = output.ToString();
        output.GetStringBuilder().Clear();
        return s;
    }

    public static T Find<T>() where T : class =>
        Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

    public static List<Unit> Units() =>
        Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Unit>())
            .Where(u => u != null && u.UnitReference != null && u.GetComponent<Collider>().enabled).ToList();

    public static void Tap(Unit u)
    {
        var p = Camera.main.WorldToScreenPoint(u.transform.position);
        Do("tap " + p.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + p.y.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>Taps the pair the hint finds, then waits a second.</summary>
    public static void PlayPair(PlayActivity play)
    {
        var pair = play.UnitTable.GetHint();
        Tap(pair.Key); Tap(pair.Value); Do("wait 1");
    }

    public static string Label(string name) => Engine.Objects.First(g => g.name == name).GetComponent<UILabel>().text;

    public static bool Active(string name) => Engine.Objects.Any(g => g.name == name && g.activeInHierarchy);
}
