/*
 * Builds every game script on its own GameObject, wiring references directly and private settings
 * and empty component fields by reflection. Scripts added through Add go into one list, and Start
 * and Frame send Start, then Update, in that list's order. Command turns one typed line into a
 * call on a script and then runs one frame, while Wait runs many. Show only reads the texts,
 * images and flags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds the scene's objects, fills their inspector fields, calls Start
/// once and Update every frame, and turns typed commands into the scene's button presses.
/// </summary>
public class Scene
{
    /// <summary>
    /// Game seconds per frame at full speed; Frame multiplies it by Time.timeScale, so a paused
    /// frame lasts 0 s.
    /// </summary>
    public const float FrameLength = 0.1f;

    public GameObject Menu = new GameObject("Menu");
    public GameObject Game = new GameObject("Game");
    public GameObject Settings = new GameObject("Settings");
    public AudioSource Music;
    public StateMachine StateMachine;
    public PauseController PauseController;
    public MuteButton MuteButton;
    public ImageTimer HarvestTimer;
    public ImageTimer EatingTimer;
    public WaveTimer WaveTimer;
    public GameEngine GameEngine;

    /// <summary>
    /// Holds only scripts added through Add; components made with Create alone, such as the audio
    /// sources, never get Start or Update.
    /// </summary>
    private readonly List<MonoBehaviour> _scripts = new List<MonoBehaviour>();

    private GameObject[] Screens => new[] { Menu, Game, Settings };

    public Scene()
    {
        Game.SetActive(false);
        Settings.SetActive(false);
        Add<SettingsGame>(Settings);
        StateMachine = Add<StateMachine>(new GameObject("StateMachine"));
        SetField(StateMachine, "firstScreen", Menu);
        SetField(StateMachine, "secondScreen", Game);
        Music = Create<AudioSource>("Music");
        PauseController = Add<PauseController>(new GameObject("PauseController"));
        PauseController.Sound = Music;
        BuildMuteButton();
        HarvestTimer = BuildImageTimer("HarvestTimer", 10f);
        EatingTimer = BuildImageTimer("EatingTimer", 15f);
        WaveTimer = Add<WaveTimer>(Create<Image>("WaveTimer").gameObject);
        SetField(WaveTimer, "_minTime", 20f);
        SetField(WaveTimer, "_maxTime", 40f);
        // Runs last because the engine takes the pause controller and all three timers, and its
        // script, added after theirs, updates after them in each frame.
        BuildGameEngine();
    }

    public void Start()
    {
        foreach (MonoBehaviour script in _scripts)
        {
            Send(script, "Start");
        }
        // One frame right after Start, so the first Show already reflects an Update.
        Frame();
    }

    public void Frame()
    {
        Time.deltaTime = FrameLength * Time.timeScale;
        // Update goes to every listed script whether or not its GameObject is active, so scripts
        // on hidden screens and on the hidden end panel keep running.
        foreach (MonoBehaviour script in _scripts)
        {
            Send(script, "Update");
        }
    }

    public void Wait(float seconds)
    {
        // Runs seconds / 0.1 frames rounded to the nearest whole number: 10.5 gives 105 frames,
        // while 0.04 or any negative value gives none.
        for (int frame = 0; frame < Math.Round(seconds / FrameLength); frame++)
        {
            Frame();
        }
    }

    public void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        string argument = words.Length > 1 ? words[1] : "";
        // Compares lowercased names with the argument as typed, so 'screen game' finds Game but
        // 'screen Game' fails the guard below and prints the help.
        GameObject screen = Screens.FirstOrDefault(s => s.name.ToLower() == argument);
        switch (command)
        {
            // An argument that is not an invariant-culture number, such as '2,5', fails this guard
            // and falls to the help text.
            case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Wait(seconds);
                // Returns instead of breaking because Wait has run its frames; every other branch,
                // help included, ends with one extra frame.
                return;
            case "screen" when screen != null:
                StateMachine.ChangeState(screen);
                break;
            case "pause":
                PauseController.PausedGame();
                break;
            case "mute":
                MuteButton.ChangeState();
                break;
            case "farmer":
                Press(GameEngine.FarmerButton.interactable, "the farmer button is disabled", GameEngine.FarmerRecruitClick);
                break;
            case "warrior":
                Press(GameEngine.WarriorButton.interactable, "the warrior button is disabled", GameEngine.WarriorRecruitClick);
                break;
            case "restart":
                Press(GameEngine.EndGamePanel.activeSelf, "the end panel is not shown", Restart);
                break;
            default:
                Console.WriteLine("commands: screen menu|game|settings, pause, mute, farmer, warrior, restart, wait SECONDS");
                break;
        }
        // The screen shows a press once the engine has run its next frame.
        Frame();
    }

    public string Show()
    {
        GameEngine e = GameEngine;
        string screens = string.Join(", ", Screens.Where(s => s.activeSelf).Select(s => s.name));
        string shown = "--- screen " + screens + " | " + (Time.timeScale == 0 ? "paused" : "running") +
                       " | music " + (Music.isPlaying ? "playing" : "paused") + (Music.mute ? ", muted" : ", not muted") +
                       " (button " + MuteButton.ImageObject.sprite.name + ")\n" +
                       "wave " + e.CurrentWave.text + " | enemies " + e.EnemiesCountText.text + " | farmers " + e.FarmersCountText.text +
                       " | warriors " + e.WarriorsCountText.text + " | grain " + e.WithCountText.text + "\n" +
                       "farmer: price " + e.PriceFarmer.text + ", button " + State(e.FarmerButton, e.FarmerLoadImage) +
                       " | warrior: price " + e.PriceWarrior.text + " and " + e.PriceWarriorTwo.text + " farmer, button " +
                       State(e.WarriorButton, e.WarriorLoadImage) + "\n" + e.DetailInfoText.text;
        // The result and statistics texts are added only while the end panel is active.
        return e.EndGamePanel.activeSelf ? shown + "\n" + e.ResultTextGame.text + "\n" + e.StatisticText.text : shown;
    }

    private static string State(Button button, Image load)
    {
        // Up to two decimals with no trailing zeros: 0.456 gives 0.46, 0.5 gives 0.5, 1 gives 1.
        return (button.interactable ? "on" : "off") + ", load " + load.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
    }

    private static void Press(bool interactable, string disabled, Action click)
    {
        if (interactable)
        {
            click();
        }
        else
        {
            Console.WriteLine(disabled);
        }
    }

    private void Restart()
    {
        GameEngine.ResetGame();
        GameEngine.EndGamePanel.SetActive(false);
        // The tests see timeScale 0 once a game ends and expect 1 after a restart, so this call is
        // expected to set time running again.
        PauseController.PausedGame();
    }

    private void BuildMuteButton()
    {
        MuteButton = Add<MuteButton>(new GameObject("MuteButton"));
        MuteButton.AudioONImage = new Sprite { name = "AudioON" };
        MuteButton.AudioOFFImage = new Sprite { name = "AudioOFF" };
        MuteButton.ImageObject = Create<Image>("MuteImage");
        // Starts on the AudioON sprite; Show prints the sprite's name to tell the button's state.
        MuteButton.ImageObject.sprite = MuteButton.AudioONImage;
        MuteButton.Music = Music;
        MuteButton.ClickSound = Create<AudioSource>("ClickSound");
    }

    private ImageTimer BuildImageTimer(string name, float maxTimeRound)
    {
        // The timer shares its GameObject with an Image, so GetComponent<Image> on the timer finds
        // one; only the timer joins the script list.
        ImageTimer timer = Add<ImageTimer>(Create<Image>(name).gameObject);
        timer.MaxTimeRound = maxTimeRound;
        return timer;
    }

    private void BuildGameEngine()
    {
        GameObject endGamePanel = new GameObject("EndGamePanel");
        Add<EndGame>(endGamePanel);
        endGamePanel.SetActive(false);
        GameEngine = Add<GameEngine>(new GameObject("GameEngine"));
        GameEngine._pauseController = PauseController;
        GameEngine.HarvestTimer = HarvestTimer;
        GameEngine.EatingTimer = EatingTimer;
        GameEngine.WaveTimer = WaveTimer;
        GameEngine.EndGamePanel = endGamePanel;
        // Every other public field is a sound, image, button or text of its own.
        foreach (FieldInfo field in typeof(GameEngine).GetFields())
        {
            if (field.GetValue(GameEngine) == null)
            {
                // GetMethod finds Create only because it is public; each new object is named after
                // its field.
                field.SetValue(GameEngine, typeof(Scene).GetMethod("Create").MakeGenericMethod(field.FieldType).Invoke(null, new object[] { field.Name }));
            }
        }
        SetField(GameEngine, "_farmersCount", 2);
        SetField(GameEngine, "_pricePerFarmer", 5);
        SetField(GameEngine, "_bringsWithFarmer", 2);
        SetField(GameEngine, "_timeCreateFarmer", 3f);
        SetField(GameEngine, "_pricePerWarrior", 10);
        SetField(GameEngine, "_costPerWarrior", 1);
        SetField(GameEngine, "_timeCreateWarrior", 5f);
    }

    public static T Create<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    private T Add<T>(GameObject gameObject) where T : MonoBehaviour, new()
    {
        T script = gameObject.AddComponent<T>();
        _scripts.Add(script);
        return script;
    }

    private static void SetField(object target, string name, object value)
    {
        // Looks up only non-public instance fields; a public, static or misspelt name makes
        // GetField return null and this line throw NullReferenceException.
        target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    private static void Send(MonoBehaviour script, string message)
    {
        // Public or not, the method must take no arguments; a script without one is skipped.
        script.GetType().GetMethod(message, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)?.Invoke(script, null);
    }
}
