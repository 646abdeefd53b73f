/*
 * A printer that only a held hammer can damage. Each hammer hit is counted, plays the particles at
 * the chosen impact point and advances the state from Normal to Damaged to Broken, switching which
 * of the three meshes is active. A hit on a broken printer starts the office ending and refreshes
 * its screen. Debris renderers under the impact points are hidden while the game is paused, and
 * scene restart resets the counter, the state and the meshes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Printer : Widget
{
  [SerializeField]
  private GameObject startingMesh;

  [SerializeField]
  private GameObject damagedMesh;

  [SerializeField]
  private GameObject brokenMesh;

  [SerializeField]
  private Transform[] hammerImpactPoints;

  public enum DamagedState
  {
    Normal,
    Damaged,
    Broken
  }

  [SerializeField]
  private int hitsToDamage = 1;

  [SerializeField]
  private int hitsToDestroy = 1;

  /// <summary>
  /// Particles for each impact point, cached in Start. Use looks up the impact point it is given,
  /// so that point must be one of hammerImpactPoints, such as one returned by GetImpactPoint.
  /// </summary>
  private readonly Dictionary<Transform, ParticleSystem[]> printerHitFx = new Dictionary<Transform, ParticleSystem[]>();
  private readonly List<Renderer> debrisParticleRenderers = new List<Renderer>();
  private int hitCounter = 0;
  public DamagedState DamageState { get; private set; }

  private OfficeSpace officeSpaceEnding;

  public Transform GetImpactPoint()
  {
    return this.hammerImpactPoints[Random.Range( 0, this.hammerImpactPoints.Length )];
  }

  protected override void Start()
  {
    foreach ( Transform t in this.hammerImpactPoints )
    {
      ParticleSystem[] fx = t.gameObject.GetComponentsInChildren<ParticleSystem>();
      this.printerHitFx[t] = fx;

      Renderer[] renderers = t.gameObject.GetComponentsInChildren<Renderer>();
      this.debrisParticleRenderers.AddRange( renderers );
    }

    Game.instance.OnPauseOrResume += this.OnGamePaused;

    base.Start();
  }

  public void Use( UseContext context, Transform impactPoint )
  {
    if ( !( context.held is Hammer ) )
    {
      return;
    }

    this.hitCounter++;
    if ( hitCounter == 37 )
    {
      Game.instance.UnlockAchievement(SteamGame.Achievement.ACH_PC_LOAD_LETTER);
    }

    this.PlayActivateSound();

    ParticleSystem[] fx = this.printerHitFx[impactPoint];
    foreach ( ParticleSystem p in fx )
    {
      // Effects that are already playing are left to finish rather than restarted.
      if ( p.isPlaying )
      {
        continue;
      }

      p.time = 0f;
      p.Play();
    }

    this.AdvanceState();
  }

  /// <summary>
  /// A plain use does nothing; hits arrive through the overload that takes an impact point.
  /// </summary>
  public override void Use( UseContext context )
  {
  }

  private void AdvanceState()
  {
    switch ( this.DamageState )
    {
      case DamagedState.Normal:
        // Both thresholds are compared with the total hit count, not with hits since the last
        // state change. With both at 1, hit 1 makes the printer Damaged, hit 2 makes it Broken,
        // and hit 3 and later take the Broken branch.
        if ( this.hitCounter < this.hitsToDamage )
        {
          return;
        }

        this.DamageState = DamagedState.Damaged;
        break;

      case DamagedState.Damaged:
        if ( this.hitCounter < this.hitsToDestroy )
        {
          return;
        }

        this.DamageState = DamagedState.Broken;
        break;

      case DamagedState.Broken:
        // The ending is set only once, but the screen update runs on every further hit.
        Game game = Game.instance;
        if ( !( game.state.Mode == Game.Mode.Ending || game.state.Mode == Game.Mode.EndingFinished ) )
        {
          game.SetModeEnding( Ending.OfficeSpace );
        }

        if ( this.officeSpaceEnding == null )
        {
          this.officeSpaceEnding = GameObject.FindObjectOfType<OfficeSpace>();
        }

        if ( this.officeSpaceEnding != null )
        {
          this.officeSpaceEnding.UpdateScreen();
        }

        // Returning here skips the mesh swap, since the broken mesh is already shown.
        return;
    }

    this.startingMesh.SetActive( this.DamageState == DamagedState.Normal );
    this.damagedMesh.SetActive( this.DamageState == DamagedState.Damaged );
    this.brokenMesh.SetActive( this.DamageState == DamagedState.Broken );
  }

  public override bool CanBeUsedByHeld( UseContext useContext )
  {
    return useContext.held is Hammer;
  }

  public override bool CanUse( UseContext context )
  {
    switch ( this.DamageState )
    {
      case DamagedState.Normal:
        return true;

      case DamagedState.Damaged:
      case DamagedState.Broken:
        // In the damaged states only a hammer can interact; an empty hand cannot.
        if ( context.held == null )
        {
          return false;
        }
        else
        {
          return context.held is Hammer;
        }

      default:
        return false;
    }
  }

  protected override void OnRestartBegin()
  {
    this.TriggerAnimation( "Reset", "Bind Pose" );
    this.audioSource.Stop();
  }

  protected override void OnRestartEnd()
  {
    foreach ( KeyValuePair<Transform, ParticleSystem[]> pair in this.printerHitFx )
    {
      foreach ( ParticleSystem ps in pair.Value )
      {
        ps.Stop();
        ps.time = 0f;
      }
    }

    base.OnRestartEnd();
  }

  public override bool OnRestartScene()
  {
    this.hitCounter = 0;
    this.DamageState = DamagedState.Normal;

    this.startingMesh.SetActive( true );
    this.damagedMesh.SetActive( false );
    this.brokenMesh.SetActive( false );

    this.officeSpaceEnding = null;

    return base.OnRestartScene();
  }

  private void OnGamePaused( bool newState )
  {
    // hide debris particles while the game is paused
    foreach ( Renderer renderer in this.debrisParticleRenderers )
    {
      renderer.enabled = !newState;
    }
  }

  private void OnDestroy()
  {
    Game.instance.OnPauseOrResume -= this.OnGamePaused;
  }
}
