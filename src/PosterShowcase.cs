/*
 * Holds a reward poster in front of the main camera. In Normal mode LateUpdate eases it toward a
 * point distFromFace ahead of the view and turns it to face the camera. PutAway moves the child
 * mesh off to a given world position and rotation, then reattaches it and fires the callback. Mode
 * becomes Normal on enable, PutAway during the hand-off, and Inactive after it or on disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PosterRewardParams : MonoBehaviour
{
  public Vector3 relPitchYawRoll;
  public Vector3 posOffset;
}

public class PosterShowcase : MonoBehaviour
{
  public enum PosterShowcaseMode
  {
    Normal,
    PutAway,
    Inactive
  }

  public float distFromFace;
  internal MeshFilter meshFilter;
  internal MeshRenderer meshRenderer;

  private Tweener tween;
  private Transform child;
  private Vector3 childDefaultLocalPos;
  private Quaternion childDefaultLocalRotation;
  public Quaternion targetRotation;
  public float tweenTime = 0.5f;
  public PosterRewardParams targetHeldParams;

  public PosterShowcaseMode CurrentMode { get; private set; }

  public void OnEnable()
  {
    Transform cam = Camera.main.transform;
    this.CurrentMode = PosterShowcaseMode.Normal;
    // Starts one unit below the view point, so the first LateUpdate tween eases it up into place.
    this.transform.position = cam.position - cam.up + cam.forward * this.distFromFace;
  }

  public void OnDisable()
  {
    tween?.Kill();
    tween = null;
    this.CurrentMode = PosterShowcaseMode.Inactive;
  }

  private void LateUpdate()
  {
    if ( this.CurrentMode != PosterShowcaseMode.Normal )
    {
      return;
    }

    // eyes mode
    Vector3 targetPos = this.CalcTargetPos();

    // set position
    tween?.Kill();
    // The move tween is rebuilt every frame toward the current view point, so the poster trails
    // camera turns with an eased lag of up to tweenTime.
    tween = this.transform.DOMove( targetPos, this.tweenTime ).SetEase( Ease.OutSine );

    // point towards player
    this.transform.rotation = Quaternion.LookRotation( Camera.main.transform.position - targetPos );

    if ( targetHeldParams != null )
    {
      this.child.localPosition = targetHeldParams.posOffset;
      this.child.rotation = this.targetRotation;
    }
  }

  public void Awake()
  {
    this.meshFilter = this.GetComponentInChildren<MeshFilter>();
    this.meshRenderer = this.GetComponentInChildren<MeshRenderer>();
    this.child = transform.GetChild( 0 );
    this.childDefaultLocalPos = this.child.localPosition;
    this.childDefaultLocalRotation = this.child.localRotation;
  }

  private Vector3 CalcTargetPos()
  {
    Transform cam = Camera.main.transform;
    return cam.position + cam.forward * this.distFromFace;
  }

  public void PutAway( Vector3 pos, Quaternion rot, System.Action callback )
  {
    // A second call during the hand-off is ignored. The PutAway mode also stops LateUpdate from
    // fighting the child tweens.
    if ( this.CurrentMode == PosterShowcaseMode.PutAway )
    {
      return;
    }

    this.tween?.Kill( true );
    this.tween = null;

    this.CurrentMode = PosterShowcaseMode.PutAway;

    this.StartCoroutine( this.PutAwayCoro( pos, rot, callback ) );
  }

  private IEnumerator PutAwayCoro( Vector3 pos, Quaternion rot, System.Action callback )
  {
    // break off mesh from us
    this.child.SetParent( null, true );

    // move it to position
    this.child.DOMove( pos, 1f );

    // rotate it
    this.child.DORotate( rot.eulerAngles, 1f );

    // Waits one second of scaled time for the one-second tweens to finish, then restores the
    // child's saved local pose.
    yield return new WaitForSeconds( 1f );
    // restore
    this.child.SetParent( this.transform, false );
    this.child.localPosition = this.childDefaultLocalPos;
    this.child.localRotation = this.childDefaultLocalRotation;

    callback?.Invoke();
    this.CurrentMode = PosterShowcaseMode.Inactive;
  }

  public void OnGamePaused( bool newPauseState )
  {
    if ( this.CurrentMode != PosterShowcaseMode.Normal )
    {
      return;
    }

    // On resume in Normal mode the poster snaps straight to the view point instead of easing
    // there.
    if ( newPauseState )
    {
      return;
    }

    // show reward at Eyes level
    this.transform.position = this.CalcTargetPos();
  }
}
