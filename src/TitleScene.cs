/*
 * Drives the title screen as a chain of fades. The logo fades in and out, and the title fades in.
 * Then the main scene loads in the background while the stay-seated text crawls and a dotted
 * loading label animates. Once both are done, a continue prompt appears. Pressing accept fades to
 * a touch-controls screen, and a second press, or five seconds passing, fades out and lets the
 * loaded scene activate. currentState decides what an accept press does in Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Handles the title scene's visuals including title crawl and version numbers
/// </summary>
[RequireComponent(typeof(ScreenFader))]
public class TitleScene : MonoBehaviour
{
    private enum TitleScreenState
    {
        FadingIn,
        LoadingGame,
        WaitingForUserInput,
        FadingOut,
        TouchControls,
        Complete,
    }

    [SerializeField] private GameObject fqLogo;
    [SerializeField] private TextCrawler staySeatedText;
    [SerializeField] private Text[] versionNumberTexts;
    [SerializeField] private ContinueText riftContinueText;
    [SerializeField] private ContinueText gearVrContinueText;
    [SerializeField] private ContinueText mouseContinueText;
    [SerializeField] private ContinueText tapContinueText;
    [SerializeField] private Text[] loadingTexts;
    [SerializeField] private GameObject renderedTitleText;
    [SerializeField] private GameObject loadingUI;
    [SerializeField] private GameObject touchUI;

    private Crosshair3D crosshair;
    private ScreenFader screenFader;
    private TitleScreenState currentState;
    private AsyncOperation sceneLoader;
    private InputManager input;
    private ContinueText continueText;

    private void Start()
    {
        AudioListener.pause = false;

        // Android and iPhone get the tap prompt, Windows and macOS editors and players get the
        // mouse prompt, and any other platform gets the Rift prompt.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                continueText = tapContinueText;
                break;

            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
                continueText = mouseContinueText;
                break;

            case RuntimePlatform.IPhonePlayer:
                continueText = tapContinueText;
                break;

            default:
                continueText = riftContinueText;
                break;
        }

        screenFader = GetComponent<ScreenFader>();
        input = GameObject.FindObjectOfType<InputManager>();
        crosshair = FindObjectOfType<Crosshair3D>();
        crosshair.enabled = false;
        // The crawl stays disabled until loading starts, and its completion shows the loading
        // label.
        staySeatedText.enabled = false;
        staySeatedText.OnCrawlComplete += ShowLoadingText;

        string versionStr = "Version " + Application.version;
        foreach (Text txt in versionNumberTexts)
        {
            txt.text = versionStr;
        }

        foreach (Text txt in loadingTexts)
        {
            txt.enabled = false;
        }

        renderedTitleText.gameObject.SetActive(false);
        fqLogo.gameObject.SetActive(true);

        screenFader.FadeIn(
            duration: 1f,
            callback: null,
            animationCompleteCallback: () => StartCoroutine(OnLogoFadeComplete())
        );
    }

    /// <summary>
    /// The logo stays up for one second before fading out, and the title text swaps in while the
    /// screen is dark.
    /// </summary>
    private IEnumerator OnLogoFadeComplete()
    {
        yield return new WaitForSeconds(1f);
        screenFader.FadeOut(
            duration: 1f,
            callback: null,
            animationCompleteCallback: () => {
                renderedTitleText.SetActive(true);
                fqLogo.gameObject.SetActive(false);
                screenFader.FadeIn(1f, null, OnInitialFadeInComplete);
            }
        );
    }

    private void ShowLoadingText()
    {
        // we have already loaded the game
        if (sceneLoader != null)
        {
            // Unity's async load stops at 0.9 progress while allowSceneActivation is false, so
            // reaching 0.9 means loading has finished and no label is needed.
            if (sceneLoader.isDone || sceneLoader.progress >= 0.9f)
            {
                return;
            }
        }

        foreach (Text txt in loadingTexts)
        {
            txt.enabled = true;
            txt.text = "Loading";
        }
    }

    private void OnInitialFadeInComplete()
    {
        crosshair.enabled = true;
        currentState = TitleScreenState.LoadingGame;
        StartCoroutine(LoadGame());
    }

    /// <summary>
    /// Loads the game and animates the loading text
    /// </summary>
    private IEnumerator LoadGame()
    {
        staySeatedText.enabled = true;
        // Activation is held back so the main scene replaces this one only when FadeToNextScene
        // allows it.
        sceneLoader = SceneManager.LoadSceneAsync("main");
        sceneLoader.allowSceneActivation = false;

        int dotCount = 0;
        float dotTimer = 0.75f;

        // && binds tighter than ||, so the loop runs while the scene is still loading or the crawl
        // has not completed; both must be done to move on.
        while(
            !sceneLoader.isDone && sceneLoader.progress < 0.9f ||
            !staySeatedText.IsComplete)
        {
            dotTimer -= Mathf.Min(Time.deltaTime, dotTimer);
            if (dotTimer <= 0)
            {
                dotTimer = 0.75f;
                // dotCount cycles from 0 to 3, adding one dot every 0.75 seconds: Loading,
                // Loading., Loading.., Loading..., then back to the start.
                dotCount = (dotCount + 1) % 4;
                string loadingTxt = string.Empty;
                switch(dotCount)
                {
                    case 0:
                        loadingTxt = "Loading";
                        break;

                    case 1:
                        loadingTxt = "Loading.";
                        break;

                    case 2:
                        loadingTxt = "Loading..";
                        break;

                    default:
                        loadingTxt = "Loading...";
                        break;
                }

                foreach(Text txt in loadingTexts)
                {
                    txt.text = loadingTxt;
                }
            }

            yield return Util.WaitForEndOfFrame;
        }

        // The crawl can report IsComplete a frame before its Update fires OnCrawlComplete, so
        // unsubscribing here keeps the loading label from reappearing after it is hidden.
        staySeatedText.OnCrawlComplete -= ShowLoadingText;
        foreach (Text txt in loadingTexts)
        {
            txt.enabled = false;
        }

        continueText.BeginText();
        currentState = TitleScreenState.WaitingForUserInput;
    }

    private void Update()
    {
        // Every state acts only on the frame the accept button is released.
        if (!input.IsNewAcceptButtonUp)
        {
            return;
        }
        
        switch(currentState)
        {
            case TitleScreenState.WaitingForUserInput:
                continueText.ForceComplete();
                // Switching state at once means extra presses during the fade do nothing.
                currentState = TitleScreenState.FadingOut;
                screenFader.FadeOut(
                    duration: 1f,
                    callback: null,
                    animationCompleteCallback: () => {
                        loadingUI.SetActive(false);
                        renderedTitleText.SetActive(false);
                        touchUI.SetActive(true);
                        screenFader.FadeIn(
                            duration: 1f,
                            callback: null,
                            animationCompleteCallback: () => {
                                currentState = TitleScreenState.TouchControls;
                                // Without another press, the touch screen advances on its own
                                // after five seconds.
                                Invoke("FadeToNextScene", 5f);
                            });
                    }
                );
                break;

            case TitleScreenState.TouchControls:
                FadeToNextScene();
                break;

            case TitleScreenState.LoadingGame:
                // A press during loading only skips the crawl; the loading itself still has to
                // finish.
                if (!staySeatedText.IsComplete)
                {
                    // the user pressed a button, kill the stay seated text
                    staySeatedText.ForceComplete();
                }

                break;
        }
    }

    private void FadeToNextScene()
    {
        // Cancelling the pending Invoke keeps the automatic advance from running again after a
        // manual press.
        CancelInvoke("FadeToNextScene");
        screenFader.FadeOut(
            duration: 2f,
            callback: null,
            animationCompleteCallback: () => {
                // The main scene is let in only once the screen has fully faded out.
                sceneLoader.allowSceneActivation = true;
                currentState = TitleScreenState.Complete;
            }
        );
    }
}
