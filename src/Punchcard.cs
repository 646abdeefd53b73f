/*
 * A holdable punchcard. When revealed it slides to its target position over three seconds while a
 * printing sound plays, and it gets a random six-digit code shown as lit segments across its rows.
 * The code can be submitted to Roman numeral screen buttons, or the card can be dropped into its
 * own slot. On restart the code is cleared and the card is either put down or slid back to where
 * it started.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using DG.Tweening;

[RequireComponent( typeof(AudioSource) )]
public class Punchcard : Holdable
{
  public string PunchcardCode { get; private set; }
  [SerializeField]
  private Transform targetPosition;

  [SerializeField]
  private Material litMaterial;
  [SerializeField]
  private Material dimMaterial;
  [SerializeField]
  private GameObject[] punchcardRows;

  private const int PUNCHCARD_CODE_LENGTH = 6;

  private Vector3 startingPosition;
  private Transform myXform;
  private AudioSource printerSound;
  protected override void Start()
  {
    PunchcardCode = string.Empty;
    this.myXform = this.transform;
    this.startingPosition = myXform.position;
    this.printerSound = GetComponent<AudioSource>();
    base.Start();
  }

  public override bool CanBeUsedOnTarget( UseContext useContext )
  {
    ScreenInputButton input = useContext.target as ScreenInputButton;
    bool canSubmitRomanNumeral = input != null && input.inputMode == Game.ScreenInputMode.RomanNumeral;
    return canSubmitRomanNumeral || this.IsMySlot( useContext.target );
  }

  public override void Reveal()
  {
    if ( this.mode == WidgetMode.Revealed || this.mode == WidgetMode.Revealing )
    {
      return;
    }

    DOTween.To( 
      () =>
      {
        return myXform.position;
      }, 
      x => myXform.position = x, 
      this.targetPosition.position, 
      3f )
      .SetEase( Ease.InOutBounce )
      .OnComplete( () =>
      {
        this.mode = WidgetMode.Revealed;
        printerSound.Stop();
      } );

    this.SetPunchcardCode();
    // The mode stays Revealing until the tween completes, and that is what stops a second Reveal
    // from restarting it.
    this.mode = WidgetMode.Revealing;
    printerSound.Play();
  }

  private void SetPunchcardCode()
  {
    StringBuilder punchcardCode = new StringBuilder();
    List<int> segmentsToLight = new List<int>();
    for ( int i = 0; i < PUNCHCARD_CODE_LENGTH; i++ )
    {
      segmentsToLight.Clear();

      // Each row lights one to three distinct segments from indices 0 to 3, picked by retrying
      // until an unused index comes up. The count becomes that row's digit, so rows lighting 2, 1,
      // 3, 1, 1, 2 give the code 213112.
      int numSegmentsToLight = UnityEngine.Random.Range( 1, 4 );
      punchcardCode.Append( numSegmentsToLight );
      GameObject row = punchcardRows[i];
      Renderer[] rowSegments = row.GetComponentsInChildren<Renderer>();
      for ( int j = 0; j < numSegmentsToLight; j++ )
      {
        int segmentSelector;
        do
        {
          segmentSelector = UnityEngine.Random.Range( 0, 4 );
        } while ( segmentsToLight.Contains( segmentSelector ) );
        segmentsToLight.Add( segmentSelector );
      }

      // Segments are matched by their order among the row's child renderers.
      for ( int j = 0; j < rowSegments.Length; j++ )
      {
        rowSegments[j].material = segmentsToLight.Contains( j ) ? litMaterial : dimMaterial;
      }
    }

    this.PunchcardCode = punchcardCode.ToString();
    // This one sequence is never kept; generation runs again until a different code comes up.
    if ( punchcardCode.ToString().Equals( "312213" ) )
    {
      SetPunchcardCode();
    }
  }

  public override bool OnRestartScene()
  {
    if ( this.printerSound.isPlaying )
    {
      this.printerSound.Stop();
    }

    this.PunchcardCode = string.Empty;

    float resetDuration = 0.75f;
    // An idle card is simply put down and reports false, skipping the slide back.
    if ( this.IsIdle )
    {
      this.PutDown( 1f );
      return false;
    }

    DOTween.To( 
      () =>
      {
        return myXform.position;
      }, 
      x => myXform.position = x, 
      this.startingPosition, 
      resetDuration );
    return base.OnRestartScene();
  }

  public override void UseOnTarget( UseContext context )
  {
    if ( context.target is SlotForHoldable )
    {
      this.PutDown( context );
    }
    else
    {
      ScreenInputButton input = context.target as ScreenInputButton;
      if ( input != null )
      {
        input.Use( context );
      }
    }
  }
}
