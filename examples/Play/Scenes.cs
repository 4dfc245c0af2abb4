// Does Unity's part for the game: builds each scene's objects in code with the inspector fields the
// scripts look up, and registers the prefabs. Art is a blank placeholder.
using System.Collections.Generic;
using System.Linq;
using Pi;
using UnityEngine;

/// <summary>What an NGUI button's click does: sends Method (with Arg) to Target.</summary>
public class Button : MonoBehaviour
{
    public GameObject Target;
    public string Method;
    public string Arg;

    public bool Clickable
    {
        get { var c = GetComponent<Collider>(); return gameObject.activeInHierarchy && (c == null || c.enabled); }
    }

    public void Click()
    {
        Target.SendMessage(Method, Arg);
    }
}

public static class Scenes
{
    /// <summary>The countries whose players see the real content.</summary>
    public static readonly string[] AllowCountries = { "US", "GB" };

    public static void Register()
    {
        Engine.Reset();
        foreach (var theme in new[] { "Default", "Hidden", "Frenzy", "Hidden_low", "Frenzy_low" })
        {
            string name = theme;
            Engine.RegisterPrefab(name + "/SpriteList", () =>
            {
                var go = new GameObject("SpriteList");
                var sc = go.AddComponent<SpriteCollection>();
                sc.SpriteList = Sprites(name + "_unit", 36);
                sc.UnitBgList = Sprites(name + "_unitbg", 2);
                return go;
            });
            Engine.RegisterPrefab(name + "/UnitSample", UnitSample);
        }
        Engine.RegisterPrefab("ConnectNode", () => Renderer("ConnectNode"));
        Engine.RegisterPrefab("ConnectLine", () => Renderer("ConnectLine"));
        Engine.RegisterPrefab("PauseActivity", () => Popup<PauseActivity>("PauseActivity", "HandleResumeClick", "HandleExitClick"));
        Engine.RegisterPrefab("LevelComplete", () => Popup<LevelCompleteActivity>("LevelComplete", "HandleNextLevelClick", null, "GrowScore", "HintUsed", "ShuffleUsed"));
        Engine.RegisterPrefab("GameOver", () => Popup<GameOverActivity>("GameOver", "HandleRestart", "HandleExit", "GrowScore", "HighScore", "LastRound"));

        Engine.RegisterScene("Start", StartScene);
        Engine.RegisterScene("Menu", MenuScene);
        Engine.RegisterScene("Play", () => PlayScene<PlayActivity>(SwapOrder.Random));
        Engine.RegisterScene("Play_fake", () => PlayScene<PlayActivity>(SwapOrder.Sequence));
        Engine.RegisterScene("PlayFrenzy", () => PlayScene<PlayFrenzyActivity>(SwapOrder.Random));
        Engine.RegisterScene("FrenzyMaker", () => { MainCamera(); new GameObject("FrenzyMaker").AddComponent<FrenzyMaker>(); });
    }

    static List<Sprite> Sprites(string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => new Sprite(name + i, 64, 64)).ToList();
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    static GameObject Renderer(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(name, 64, 64);
        return go;
    }

    static UILabel Label(string name, GameObject parent, string text = "", bool active = true)
    {
        var label = Obj(name, parent, active).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    static void Bind(UILabel label, string varName)
    {
        var binder = label.gameObject.AddComponent<NGUIVarBinder>();
        binder.Protocol = NGUIVarBinder.NguiBindProtocol.Label;
        binder.VarName = varName;
    }

    static GameObject Btn(string name, GameObject parent, GameObject target, string method, string arg = null, bool active = true)
    {
        var go = Obj(name, parent, active);
        go.AddComponent<Collider>().size = new Vector2(0, 0);
        var b = go.AddComponent<Button>();
        b.Target = target; b.Method = method; b.Arg = arg;
        return go;
    }

    static void MainCamera()
    {
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>().orthographicSize = 5;
    }

    static void Switch(GameObject parent)
    {
        var sw = Obj("SwitchContent", parent).AddComponent<SwitchContent>();
        sw.FakeObjects = new List<GameObject> { Label("FakeTitle", parent, "Tiles").gameObject };
        sw.RealObjects = new List<GameObject> { Label("RealTitle", parent, "Tile Match").gameObject };
    }

    static void SoundToggles(GameObject parent)
    {
        foreach (var type in new[] { AudioToggleButton.SoundButtonType.Music, AudioToggleButton.SoundButtonType.SFX })
        {
            var go = Obj(type + "Toggle", parent);
            var toggle = go.AddComponent<AudioToggleButton>();
            toggle.AudioType = type;
            toggle.OnSprite = Btn(type + "OnButton", go, go, "Toggle");
            toggle.OffSprite = Btn(type + "OffButton", go, go, "Toggle");
        }
    }

    static GameObject UnitSample()
    {
        var go = new GameObject("Unit");
        go.AddComponent<SpriteRenderer>();
        var unit = go.AddComponent<Unit>();
        go.AddComponent<Collider>().size = new Vector2(unit.CellWidth, unit.CellWidth);
        unit.Backgound = Renderer("Background");
        unit.Backgound.transform.parent = go.transform;
        unit.BackgoundFocus = Renderer("BackgroundFocus");
        unit.BackgoundFocus.transform.parent = go.transform;
        unit.BackgoundFocus.SetActive(false);
        return go;
    }

    static GameObject Popup<T>(string name, string method1, string method2, params string[] vars) where T : PopUpActivityBase, new()
    {
        var go = new GameObject(name);
        var popup = go.AddComponent<T>();
        popup.MainObject = Obj(name + "Panel", go);
        popup.MainObject.AddComponent<UIWidget>();
        popup.Button1 = Btn(method1.Replace("Handle", "").Replace("Click", "") + "Button", popup.MainObject, go, method1);
        popup.Button2 = method2 == null ? Obj("Decoration", popup.MainObject)
            : Btn(method2.Replace("Handle", "").Replace("Click", "") + "Button", popup.MainObject, go, method2);
        foreach (var v in vars) Bind(Label(v, popup.MainObject), v);
        return go;
    }

    static void StartScene()
    {
        var app = new GameObject("App").AddComponent<PiApp>();
        app.ConfigFileName = "PiSetting";
        MainCamera();
        var start = new GameObject("Start");
        var activity = start.AddComponent<StartSceneActivity>();
        activity.NextSceneName = "Menu";
        activity.ShowLoadingText = true;
        activity.LoadingText = Obj("LoadingText", start).AddComponent<GUIText>();
        var admob = new GameObject("Admob").AddComponent<AdmobPikachu>();
        admob.LauncherUnitID = "launcher-interstitial";
        admob.AndroidInterstitialUnitID = "interstitial";
        admob.AndroidBannerUnitID = "banner";
        new GameObject("Social").AddComponent<SocialControl>();
        var check = new GameObject("GoogleCheck");
        var ignore = check.AddComponent<IgnoreGoogleCheck>();
        ignore.LabelUpdate = Label("LabelUpdate", check, "Checking...");
        ignore.LabelError = Label("LabelError", check, "No connection, retrying...");
        ignore.FilledSprite = Obj("ProgressBar", check).AddComponent<UISprite>();
        ignore.AllowCountries = AllowCountries.ToList();
    }

    static void MenuScene()
    {
        MainCamera();
        var menu = new GameObject("Menu");
        var activity = menu.AddComponent<MenuSceneActivity>();
        activity.BgMusic = new AudioClip { name = "menu_music" };
        activity.CharsImage = Obj("Chars", menu).AddComponent<UI2DSprite>();
        Switch(menu);
        SoundToggles(menu);

        var main = Obj("MainMenu", menu);
        var mainFrag = main.AddComponent<MainMenuFrag>();
        mainFrag.MainObject = Obj("MainMenuPanel", main, false);
        mainFrag.ResumeButton = Btn("ResumeButton", mainFrag.MainObject, main, "HandleResumeClick");
        mainFrag.ResumeButtonDisabled = Obj("ResumeButtonDisabled", mainFrag.MainObject);
        mainFrag.Buttons = new List<GameObject> {
            Btn("PlayButton", mainFrag.MainObject, main, "HandlePlayClick"), mainFrag.ResumeButton,
            Btn("RateUsButton", mainFrag.MainObject, menu, "HandleRateUsClick"),
            Btn("LeaderboardButton", mainFrag.MainObject, GameObject.Find("Social"), "HandleLeaderBoardClick"),
        };

        var mode = Obj("PlayMode", menu);
        var modeFrag = mode.AddComponent<PlayModeFrag>();
        modeFrag.MainObject = Obj("PlayModePanel", mode, false);
        modeFrag.HomeButtom = Btn("HomeButton", menu, mode, "OnBackButton", null, false);
        modeFrag.ComingSoon = Label("ComingSoon", modeFrag.MainObject, "Coming soon", false).gameObject;
        modeFrag.Buttons = new List<GameObject> {
            Btn("NormalButton", modeFrag.MainObject, mode, "ChooseNormal"),
            Btn("ClassicButton", modeFrag.MainObject, mode, "ChooseClassic"),
            Btn("FrenzyButton", modeFrag.MainObject, mode, "ChooseFrenzy"),
            Btn("AdventureButton", modeFrag.MainObject, mode, "ChooseAdventure"),
        };
        activity.Fragments = new List<PiMonoFragment> { mainFrag, modeFrag };
    }

    static void PlayScene<T>(SwapOrder order) where T : PlayActivity, new()
    {
        MainCamera();
        var bg = new GameObject("BG") { tag = "BG" };
        var swap = bg.AddComponent<BackgroundSwap>();
        swap.Order = order;
        swap.BGList = Sprites("bg", 3);
        swap.AutoFit = true;
        bg.AddComponent<SpriteRenderer>().sprite = swap.BGList[0];

        var play = new GameObject("Play");
        var activity = play.AddComponent<T>();
        activity.BgMusic = new AudioClip { name = "play_music" };
        activity.LevelAppearFragment = Obj("LevelAppear", play).AddComponent<LevelAppearFragment>();
        if (activity is PlayFrenzyActivity frenzy)
        {
            var bomb = Renderer("Bomb");
            bomb.transform.parent = play.transform;
            frenzy.BombAnim = bomb.AddComponent<Animator>();
            frenzy.ComboSprites = Sprites("combo", 5);
            frenzy.Combo = Obj("Combo", play, false);
            frenzy.Combo.AddComponent<UI2DSprite>();
            frenzy.GainScore = Label("GainScore", play).gameObject;
            frenzy.UICamera = Obj("UICamera", play).AddComponent<Camera>();
        }

        var hud = Obj("HUD", play);
        Bind(Label("Score", hud), "CurrentScore");
        Bind(Label("Hints", hud), "HintRemain");
        Bind(Label("Shuffles", hud), "ShuffleRemain");
        var timeBar = Obj("TimeBar", hud);
        timeBar.AddComponent<UISprite>();
        var binder = timeBar.AddComponent<NGUIVarBinder>();
        binder.Protocol = NGUIVarBinder.NguiBindProtocol.FilledSprite;
        binder.VarName = "TimeBarFilledAmount";
        Btn("PauseButton", hud, play, "HandlePauseClick");
        Btn("HintButton", hud, play, "HandleShowHintClick");
        Btn("ShuffleButton", hud, play, "HandleShuffleClick");
        var help = Obj("Help", hud, false);
        help.AddComponent<ShowHelp>();
        Label("HelpText", help, "Join two equal tiles with up to three straight lines.");
        Btn("HelpButton", hud, help, "Show");
        Btn("HelpCloseButton", help, help, "Hide");
        SoundToggles(hud);
        Switch(hud);

        var message = new GameObject("Message");
        message.AddComponent<UIPanel>();
        message.AddComponent<MessageDisplay>().Label = Label("MessageLabel", message);
    }
}
