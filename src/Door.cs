using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wraps the door animator: Open and Close play a one-shot sound at the door and fire the matching
/// trigger. OpenWithDelay does the same open after 5 seconds.
/// </summary>
public class Door : MonoBehaviour
{
    public Vector3 DoorPos { get; private set; }
    
    private Animator animatorObject;

    public AudioClip OpenSound;
    public AudioClip CloseSound;

	void Awake ()
    {
        animatorObject = GetComponent<Animator>();
        // The world position of the child named Cntrl_Door_Main is read once in Awake;
        // DialogPlayer uses it to place itself.
        DoorPos = transform.FindChild("Cntrl_Door_Main").transform.position;
    }

    public void Close()
    {
        //Play close audio
        AudioSource.PlayClipAtPoint(CloseSound, transform.position);
        animatorObject.SetTrigger("Close");
    }

    public void Open()
    {
        //Play open audio
        AudioSource.PlayClipAtPoint(OpenSound, transform.position);
        animatorObject.SetTrigger("Open");
    }

    public void OpenWithDelay()
    {
        StartCoroutine(WaitASec());
    }

    IEnumerator WaitASec()
    {
        yield return new WaitForSeconds(5);
        //Play open audio
        AudioSource.PlayClipAtPoint(OpenSound, transform.position);
        animatorObject.SetTrigger("Open");
    }
}
