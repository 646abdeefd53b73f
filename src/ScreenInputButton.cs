/*
 * A screen input button that, when used, reports its mode and input string to the game and
 * notifies the button-press handlers. It accepts a held Morse code book, or a punchcard when in
 * Roman numeral mode.
 */
using UnityEngine;
using Puzzles;

public class ScreenInputButton : Widget
{
  public string input;
  public Game.ScreenInputMode inputMode;

  /// <summary>
  /// Restart hides a revealed button and resets its toggle, and it always reports false.
  /// </summary>
  public override bool OnRestartScene()
  {
    // if never revealed, don't reveal
    if ( this.mode == WidgetMode.Unrevealed )
    {
      return false;
    }

    // revert back to unrevealed
    this.mode = WidgetMode.Unrevealed;

    // revert toggle state back to normal
    if ( this.toggler )
    {
      this.toggler.OnRestartEnd();
    }

    return false;
  }

  public override void Reveal()
  {
    this.SimpleReveal();
  }

  public override void Use( UseContext context )
  {
    this.DefaultUseEffects();

    Game.instance.OnScreenInput( this.inputMode, input );
    Game.instance.OnButtonPress();
    Game.instance.OnPerfectionistButtonPress();
  }

  public override bool CanBeUsedByHeld( UseContext useContext )
  {
    if ( this.inputMode == Game.ScreenInputMode.RomanNumeral && useContext.held is Punchcard )
    {
      return true;
    }

    if ( useContext.held is MorseCodeBook )
    {
      return true;
    }

    return false;
  }

  public override bool CanUse( UseContext context )
  {
    return true;
  }
}
