/*
 * Screen text that follows the static ScreenController events while enabled. It shows or hides
 * itself and copies each new input string.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenInputText : MonoBehaviour
{
  private Text screenText;

  private void Start()
  {
    this.screenText = this.gameObject.GetComponent<Text>();
  }

  private void OnEnable()
  {
    ScreenController.DisplayingInputChange += this.OnDisplayingInputChange;
    ScreenController.InputDisplayChange += this.OnInputDisplayChange;
  }

  /// <summary>
  /// Unsubscribing on disable matters because the events are static and would otherwise keep
  /// calling this component.
  /// </summary>
  private void OnDisable()
  {
    ScreenController.DisplayingInputChange -= this.OnDisplayingInputChange;
    ScreenController.InputDisplayChange -= this.OnInputDisplayChange;
  }

  private void OnDisplayingInputChange( bool newState )
  {
    this.screenText.enabled = newState;
  }

  private void OnInputDisplayChange( string text )
  {
    this.screenText.text = text;
  }
}
