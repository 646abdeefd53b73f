/*
 * Drives the pause screen. Start fills the version labels, syncs the invert and subtitle labels,
 * switches the main camera to a fixed solid background and subscribes to the input's long pause
 * press. OnDestroy removes that subscription and restores the saved camera settings. Button
 * handlers toggle a setting and then rewrite its label. The delete button must be held for
 * fillTime seconds before the save is cleared.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
  [SerializeField]
  private Image fillBar;

  [SerializeField]
  private float fillTime = 2f;

  [SerializeField]
  private GameObject resumePrompt;

  [SerializeField]
  private GameObject deletePrompt;

  [SerializeField]
  private GameObject invertPrompt;

  [SerializeField]
  private GameObject subtitlesPrompt;

  [SerializeField]
  private GameObject exitButton;

  [SerializeField]
  private Text[] versionTexts;

  /// <summary>
  /// Progress of the delete hold from 0 to 1. The tween drives it through the getter and setter
  /// below, and each update copies it into the fill bar.
  /// </summary>
  private float currDeleteTime;

  private Tween tweener;

  /// <summary>
  /// Camera background and clear flags saved in Start so OnDestroy can put them back when the menu
  /// goes away.
  /// </summary>
  private Color clearColor;

  private CameraClearFlags clearFlags;
 
  public static readonly Color PauseMenuColor = new Color( 0.07058824f, 0.12941177f, 0.078431375f );

  private void Start()
  {
    foreach( Text version in versionTexts )
    {
      version.text = "Version " + Application.version;
    }

    this.UpdateInvertPrompt();
    this.UpdateSubtitlesPrompt();

    this.clearColor = Camera.main.backgroundColor;
    this.clearFlags = Camera.main.clearFlags;
    Camera.main.backgroundColor = PauseMenuColor;
    Camera.main.clearFlags = CameraClearFlags.SolidColor;

    Game.instance.Input.OnLongPausePress += this.OnLongBackPress;
  }

  public void OnResumePress()
  {
    Game.instance.TogglePauseMenu();
  }

  public void OnInvertPress()
  {
    TouchControls.Instance.ToggleInvertControls();
    // The refresh runs after the toggle so every child Text shows the new setting.
    this.UpdateInvertPrompt();
  }

  private void UpdateInvertPrompt()
  {
    if ( this.invertPrompt != null )
    {
      Text[] texts = this.invertPrompt.GetComponentsInChildren<Text>();

      string newText = TouchControls.Instance.IsInvertControls ? "Swipe Up Looks Down" : "Swipe Up Looks Up";
      foreach ( Text text in texts )
      {
        text.text = newText;
      }
    }
  }

  public void OnSubtitlesPress()
  {
    Game.instance.ShowSubtitles = !Game.instance.ShowSubtitles;
    this.UpdateSubtitlesPrompt();
  }

  private void UpdateSubtitlesPrompt()
  {
    if ( this.subtitlesPrompt != null )
    {
      Text[] texts = this.subtitlesPrompt.GetComponentsInChildren<Text>();

      string newText = Game.instance.ShowSubtitles ? "Subtitles On" : "Subtitles Off";
      foreach ( Text text in texts )
      {
        text.text = newText;
      }
    }
  }

  public void OnDeleteDown()
  {
    this.fillBar.fillAmount = 0f;
    this.fillBar.enabled = true;

    this.currDeleteTime = 0f;
    // Tweens currDeleteTime from 0 to 1 over fillTime seconds on unscaled time, so it still
    // advances while the game is paused. Releasing early through OnDeleteUp kills the tween before
    // OnComplete, so the save is cleared only after a full hold, 2 seconds with the default.
    this.tweener = DOTween.To( this.GetCurrDeleteTime,
      this.SetCurrDeleteTime,
      1f,
      this.fillTime )
    .OnUpdate( () =>
    {
      this.fillBar.fillAmount = this.currDeleteTime;
    } )
    .SetUpdate( isIndependentUpdate: true )
    .OnComplete( () =>
    {
      Game.instance.ClearSave();
    } );
  }

  public void OnDeleteUp()
  {
    this.fillBar.enabled = false;
    this.tweener.Kill();
  }

  public void OnExitGamePress()
  {
    Application.Quit();
}
  private void OnLongBackPress()
  {
  }

  private void OnDestroy()
  {
    Game.instance.Input.OnLongPausePress -= this.OnLongBackPress;
    this.tweener.Kill();

    // Camera.main may already be gone during teardown, hence the check before restoring.
    Camera cam = Camera.main;
    if ( cam != null )
    {
      cam.backgroundColor = this.clearColor;
      cam.clearFlags = this.clearFlags;
    }
  }

  public void OnResumeHover()
  {
  }

  public void OnDeleteHover()
  {
  }

  public void OnSubtitlesHover()
  {
  }

  public void OnExitHover()
  {
  }

  private float GetCurrDeleteTime()
  {
    return this.currDeleteTime;
  }

  private void SetCurrDeleteTime( float newValue )
  {
    this.currDeleteTime = newValue;
  }

  public void OpenURL( string url )
  {
    Application.OpenURL( url );
  }
}
