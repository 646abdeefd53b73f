/*
 * Runs the mode flow from play through an ending and back through restart, and is reached through
 * the static instance set in Awake. Start links endings to posters and lights by Ending value and
 * starts a timer for the Peace ending. Taps become uses in LateUpdate one frame late, while
 * keypad, counter and switch inputs choose endings through SetModeEnding. Finishing an ending for
 * the first time saves and showcases it, and the Restart coroutine resets scene objects before
 * play resumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class Game : MonoBehaviour
{
    /// <summary>
    /// Ending leads to EndingReward only on a first unlock and to EndingFinished otherwise;
    /// Restarting lasts while the scene is being reset.
    /// </summary>
    public enum Mode { Playing, Ending, EndingReward, EndingFinished, Restarting }

    public enum ScreenInputMode { PianoKeypad, RGBYPanel, RomanNumeral, TenDigitKeypad, TimeMachineKeypad }

    public class State
    {
        public static event Action<Mode, Mode> OnGameChangedMode;
        private Mode mode;

        /// <summary>
        /// Every set logs the new mode and raises the static OnGameChangedMode with (new, old),
        /// even when the value does not change.
        /// </summary>
        public Mode Mode
        {
            get { return mode; }
            set
            {
                var oldMode = mode;
                mode = value;
                Debug.Log("Game mode: " + value);
                OnGameChangedMode?.Invoke(value, oldMode);
            }
        }
    }

    [Serializable]
    public class CounterCode
    {
        public int value;
        public Ending ending;
    }

    [Serializable]
    public class KeypadCode
    {
        public ScreenInputMode mode;
        public string code;
        public Ending ending;
    }

    public static Game instance;
    /// <summary>
    /// True only while playing or once an ending has finished, so a restart is refused mid-ending,
    /// during the reward and while already restarting.
    /// </summary>
    public static bool CanRestart => instance.state.Mode is Mode.Playing or Mode.EndingFinished;

    /// <summary>
    /// Indexed by Ending value: Start gives each entry its list index as its Ending, so the list
    /// must follow the enum's order.
    /// </summary>
    public List<EndingInfo> endings;
    /// <summary>
    /// Seconds from Start or each restart until the Peace ending; once cancelled, the timer stays
    /// off until the next restart.
    /// </summary>
    public float peaceTime = 300f;
    public CounterCode[] counterCodes;
    public KeypadCode[] keypadCodes;
    public Ending punchcardEnding;
    public GameObject pauseMenuPrefab;
    public Text subtitleText;
    public InputManager Input;
    public IPointer pointer;
    public PosterShowcase posterShowcase;
    public Diamond diamondWidget;
    public WingsPanelWidget wingsPanelWidget;
    public TopDrawer topDrawerWidget;
    public Receiver topDrawerReceiverWidget;
    public Door door;
    public Material endingLightOnMaterial;
    public Material endingLightOffMaterial;
    /// <summary>
    /// The next Restart clears this flag and goes to the Coffee ending instead of Playing.
    /// </summary>
    public bool forceCoffeeEnding;

    public State state { get; } = new State();
    public EndingInfo activeEndingInfo { get; private set; }
    public BaseEnding activeEnding { get; private set; }
    public bool IsPaused { get; private set; }
    public event Action<bool> OnPauseOrResume;

    public bool ShowSubtitles
    {
        get { return PlayerPrefs.GetInt("ShowSubtitles", 1) == 1; }
        set { PlayerPrefs.SetInt("ShowSubtitles", value ? 1 : 0); }
    }

    private const float pauseFadeTime = 0.5f;
    private ScreenController screen;
    private Punchcard punchcard;
    private AudioSource music;
    private GameObject pauseMenu;
    private bool usePending;
    private int perfectionistPresses;
    /// <summary>
    /// Partial code typed so far for each input mode; emptied on restart and whenever the input can
    /// no longer lead to a code.
    /// </summary>
    private readonly Dictionary<ScreenInputMode, string> screenInputs = new Dictionary<ScreenInputMode, string>();

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        music = GetComponent<AudioSource>();
        screen = FindObjectOfType<ScreenController>();
        punchcard = FindObjectOfType<Punchcard>();
        var crosshair = FindObjectOfType<Crosshair3D>();
        pointer ??= crosshair;
        OnPauseOrResume += crosshair.OnGameUnpaused;
        OnPauseOrResume += posterShowcase.OnGamePaused;

        // Must run before InitEndings, which builds each saved-unlock key from the entry's ending.
        for (int i = 0; i < endings.Count; i++)
            endings[i].ending = (Ending)i;
        foreach (var poster in FindObjectsOfType<EndingPoster>())
            endings[(int)poster.ending].poster = poster;
        foreach (var light in FindObjectsOfType<EndingLight>())
            endings[(int)light.ending].light = light.GetComponent<Renderer>();
        InitEndings();
        Invoke(nameof(Peace), peaceTime);
    }

    private void InitEndings()
    {
        foreach (var info in endings)
        {
            info.isUnlocked = PlayerPrefs.GetInt("Ending " + info.ending) == 1;
            info.InitFlair();
        }
    }

    private void LateUpdate()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            TogglePauseMenu();

        // TouchControls takes the touch point at the end of the frame the touch came down: use it the frame after
        if (usePending && !IsPaused)
        {
            if (state.Mode == Mode.EndingReward)
            {
                // During the reward, a tap puts the showcased poster away toward the ending's wall
                // poster, or the showcase's own transform when there is none, with EndShowcase as
                // the callback.
                Transform target = activeEndingInfo.poster ? activeEndingInfo.poster.transform : posterShowcase.transform;
                posterShowcase.PutAway(target.position, target.rotation, EndShowcase);
            }
            else
            {
                // Any other tap becomes a use through the pointer, and only a result of Used
                // cancels the peace timer.
                var context = new UseContext(pointer);
                context.Apply();
                if (context.result == UseResult.Used)
                    CancelPeaceTimer();
            }
        }
        // Read after the check above, so a tap seen this frame is acted on in the next LateUpdate;
        // if that next frame is paused, the tap is dropped.
        usePending = Input.IsNewAcceptButtonDown;
    }

    /// <summary>
    /// Removes the previous ending first, destroying its object and stopping the music, then spawns
    /// the new prefab and sets Ending before the music and screen change.
    /// </summary>
    public void SetModeEnding(Ending ending)
    {
        CancelPeaceTimer();
        RemoveEnding();
        activeEndingInfo = endings[(int)ending];
        if (activeEndingInfo.prefab)
            activeEnding = Instantiate(activeEndingInfo.prefab);
        state.Mode = Mode.Ending;
        if (activeEndingInfo.music)
        {
            music.clip = activeEndingInfo.music;
            music.volume = activeEndingInfo.MusicVolume;
            music.Play();
        }
        screen.SetScreenEndingState(ending);
        // An entry without a prefab has nothing to run, so it completes at once.
        if (!activeEnding)
            OnEndingComplete();
    }

    /// <summary>
    /// A repeat completion goes straight to EndingFinished; a first one saves "Ending " plus the
    /// ending name as 1, logs the event, enters EndingReward and starts the showcase.
    /// </summary>
    public void OnEndingComplete()
    {
        if (activeEndingInfo.isUnlocked)
        {
            state.Mode = Mode.EndingFinished;
            return;
        }
        activeEndingInfo.isUnlocked = true;
        PlayerPrefs.SetInt("Ending " + activeEndingInfo.ending, 1);
        Analytics.LogEvent(AnalyticsEvents.EndingReward, "ending", activeEndingInfo.ending.ToString());
        state.Mode = Mode.EndingReward;
        activeEndingInfo.BeginShowcase(posterShowcase);
    }

    private void EndShowcase()
    {
        activeEndingInfo.EndShowcase(posterShowcase);
        state.Mode = Mode.EndingFinished;
    }

    private void RemoveEnding()
    {
        if (activeEnding)
            Destroy(activeEnding.gameObject);
        activeEnding = null;
        activeEndingInfo = null;
        music.Stop();
    }

    public void RestartScene()
    {
        CancelPeaceTimer();
        state.Mode = Mode.Restarting;
    }

    public void OnRestartSwitch()
    {
        RestartScene();
        StartCoroutine(Restart());
    }

    /// <summary>
    /// Each NukeObject resets itself; the Widgets among those returning true are polled every frame
    /// until none is still restarting, and only then are the screen and typed inputs reset.
    /// </summary>
    public IEnumerator Restart()
    {
        RemoveEnding();
        SceneLighting.ResetLighting();
        var widgets = new List<Widget>();
        foreach (var obj in FindObjectsOfType<NukeObject>())
            if (obj.OnRestartScene() && obj is Widget widget)
                widgets.Add(widget);
        while (widgets.Exists(w => w.IsRestarting))
            yield return null;

        screen.ManualRestart();
        screenInputs.Clear();
        perfectionistPresses = 0;
        if (forceCoffeeEnding)
        {
            forceCoffeeEnding = false;
            SetModeEnding(Ending.Coffee);
        }
        else
        {
            state.Mode = Mode.Playing;
            // The peace timer starts again only on this branch.
            Invoke(nameof(Peace), peaceTime);
        }
    }

    private void Peace() => SetModeEnding(Ending.Peace);

    public void CancelPeaceTimer() => CancelInvoke(nameof(Peace));

    public void OnButtonPress() => CancelPeaceTimer();

    public void OnPerfectionistButtonPress() => perfectionistPresses++;

    /// <summary>
    /// The first code with a matching value starts its ending and returns true; with no match,
    /// false is returned and nothing changes.
    /// </summary>
    public bool OnCounterSubmit(int value)
    {
        foreach (var code in counterCodes)
        {
            if (code.value == value)
            {
                SetModeEnding(code.ending);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Appends the input to this mode's buffer and shows it. Example with the code "123": "1" and
    /// "12" are kept as prefixes, "124" empties the buffer, and "123" empties it and starts the
    /// ending.
    /// </summary>
    public void OnScreenInput(ScreenInputMode mode, string input)
    {
        // With no buffer yet, entry stays null, and appending to null yields just the input.
        screenInputs.TryGetValue(mode, out string entry);
        entry += input;
        screen.IsDisplayingInput = true;
        screen.SetInputDisplay(entry);

        Ending found = Ending.None;
        bool canMatch = false;
        // When several codes equal the entry, the last one checked wins, and the punchcard code is
        // checked last.
        void Check(string code, Ending ending)
        {
            if (code == entry) found = ending;
            else canMatch |= code.StartsWith(entry);
        }
        foreach (var code in keypadCodes)
            if (code.mode == mode) Check(code.code, code.ending);
        if (mode == ScreenInputMode.RomanNumeral && punchcard)
            Check(punchcard.PunchcardCode, punchcardEnding);

        screenInputs[mode] = found == Ending.None && canMatch ? entry : "";
        if (found != Ending.None)
            SetModeEnding(found);
    }

    public void OnThrowSwitchLeft()
    {
        // The ending is passed as the animation's callback rather than started here.
        FindObjectOfType<TimeMachineKeypad>().BackwardsTimeAnimation(() => SetModeEnding(Ending.Past));
    }

    public void OnThrowSwitchRight()
    {
        FindObjectOfType<TimeMachineKeypad>().ForwardsTimeAnimation(() => SetModeEnding(Ending.Future));
    }

    public void UnlockAchievement(SteamGame.Achievement achievement)
    {
        string key = achievement.ToString();
        if (PlayerPrefs.GetInt(key) == 1)
            return;
        PlayerPrefs.SetInt(key, 1);
        Debug.Log("Achievement unlocked: " + key);
    }

    /// <summary>
    /// Nothing happens with subtitles off; a new text cancels the pending clear, so each text stays
    /// up for its full seconds.
    /// </summary>
    public void SetSubtitleText(string text, float seconds)
    {
        if (!ShowSubtitles)
            return;
        subtitleText.text = text;
        CancelInvoke(nameof(ClearSubtitle));
        Invoke(nameof(ClearSubtitle), seconds);
    }

    private void ClearSubtitle() => subtitleText.text = string.Empty;

    public void TogglePauseMenu()
    {
        IsPaused = !IsPaused;
        Time.timeScale = IsPaused ? 0f : 1f;
        AudioListener.pause = IsPaused;
        OnPauseOrResume?.Invoke(IsPaused);
        if (IsPaused)
        {
            SceneLighting.FadeOutPause(pauseFadeTime, null);
            pauseMenu = Instantiate(pauseMenuPrefab);
        }
        else
        {
            Destroy(pauseMenu);
            SceneLighting.FadeInPause(pauseFadeTime, null);
        }
    }

    public void ClearSave()
    {
        // Deletes every preference, including the subtitle setting and achievements, then rereads
        // the unlocks so all endings show as locked.
        PlayerPrefs.DeleteAll();
        InitEndings();
    }
}
