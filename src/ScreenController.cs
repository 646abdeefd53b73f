/*
 * Controls the main screen. It sets animator integers for the ending, papers and wave states,
 * plays shutdown, static and smash audio, and switches to a broken monitor when smashed. The input
 * display state is published through static events, so text views can follow it without holding a
 * reference. Entering the Ending mode hides the input, and ManualRestart undoes a smash.
 */
using System;
using UnityEngine;

public class ScreenController : Widget
{
  /// <summary>
  /// Static so that listeners such as the on-screen text need no instance. The events fire on every
  /// set, even when the value does not change.
  /// </summary>
  public static Action<bool> DisplayingInputChange;
  public static Action<string> InputDisplayChange;

  internal GameObject brokenMonitor;
  public AudioSource staticAudio;

  public AudioClip shutdownSound;

  [SerializeField]
  private AudioClip smashClip;
  [SerializeField]
  private SpriteRenderer spriteRenderer;

  private string _inputDisplayText;

  public string InputDisplayText { get => _inputDisplayText; }

  private bool _isDisplayingInput;

  public bool IsDisplayingInput
  {
    get => _isDisplayingInput;
    set
    {
      _isDisplayingInput = value;
      DisplayingInputChange?.Invoke( _isDisplayingInput );
    }
  }

  private void OnEnable()
  {
    Game.State.OnGameChangedMode += this.OnGameChangedMode;
  }

  private void OnDisable()
  {
    if ( staticAudio )
    {
      staticAudio.Stop();
    }
    Game.State.OnGameChangedMode -= this.OnGameChangedMode;
  }

  public override bool CanBeUsedByHeld( UseContext useContext )
  {
    return useContext.held is Hammer;
  }

  /// <summary>
  /// Never used directly; only a held hammer interacts with the screen.
  /// </summary>
  public override bool CanUse( UseContext context )
  {
    return false;
  }

  public void ManualRestart()
  {
    this.brokenMonitor.SetActive( false );
    this.spriteRenderer.enabled = true;
    this.SetScreenEndingState( Ending.None );
    this.IsDisplayingInput = false;
  }

  public void AnimEvent_Shutdown()
  {
    this.audioSource.clip = this.shutdownSound;
    this.audioSource.Play();
  }

  public void AnimEvent_StartStatic()
  {
    if ( this.staticAudio )
    {
      this.staticAudio.Play();
    }
  }

  public void AnimEvent_StopStatic()
  {
    if ( this.staticAudio )
    {
      this.staticAudio.Stop();
    }
  }

  private void OnGameChangedMode( Game.Mode newMode, Game.Mode oldMode )
  {
    // kill screen if we're ending
    switch ( newMode )
    {
      case Game.Mode.Ending:
        this.IsDisplayingInput = false;
        break;
    }
  }

  public void SetInputDisplay( string text )
  {
    this._inputDisplayText = text;
    InputDisplayChange?.Invoke( this._inputDisplayText );
  }

  public void SetScreenEndingState( Ending endingState )
  {
    this.animator.SetInteger( "ending_state", ( int )endingState );
  }

  /// <summary>
  /// Sets the same parameter as the Ending overload, for callers that hold a raw integer.
  /// </summary>
  public void SetScreenEndingState( int newState )
  {
    this.animator.SetInteger( "ending_state", newState );
  }

  public void SetScreenPapersState( int newState )
  {
    this.animator.SetInteger( "papers_status", newState );
  }

  public void SetStanleyScreenWave( int newWave )
  {
    this.animator.SetInteger( "wave", newWave );
  }

  public void Smash()
  {
    SceneLighting.FlashWhite();
    this.audioSource.clip = this.smashClip;
    this.audioSource.Play();

    // Hides the input text, then shows the broken monitor in place of the screen sprite.
    this.IsDisplayingInput = false;
    this.brokenMonitor.SetActive( true );
    this.spriteRenderer.enabled = false;
  }
}
