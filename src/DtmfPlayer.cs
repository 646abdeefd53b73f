/*
 * Plays keypad digits as DTMF tones by mixing a row tone and a column tone on two looping 3D audio
 * sources. PlayDigit starts both tones and schedules them to stop 0.25 s later; Update stops them
 * once that time has passed.
 */
using UnityEngine;

public class DtmfPlayer : MonoBehaviour
{
    public AudioClip clip697;
    public AudioClip clip770;
    public AudioClip clip852;
    public AudioClip clip941;
    public AudioClip clip1209;
    public AudioClip clip1336;
    public AudioClip clip1477;
    public AudioClip clip1633;

    private AudioSource lowToneSource;
    private AudioSource highToneSource;

    /// <summary>
    /// float.MaxValue means nothing is scheduled; Update puts this value back after stopping.
    /// </summary>
    private float stopTime = float.MaxValue;

    // Use this for initialization
    void Start ()
    {
        lowToneSource = CreateAudio();
        highToneSource = CreateAudio();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Checked only once per frame, so a tone can run up to one frame past 0.25 s.
        if (Time.time > stopTime)
        {
            Stop();
            stopTime = float.MaxValue;
        }
	}

    public void PlayDigit(char digit)
    {
        lowToneSource.clip = GetClipA(digit);
        highToneSource.clip = GetClipB(digit);
        lowToneSource.Play();
        highToneSource.Play();

        // A new digit pressed within 0.25 s moves the stop time forward, so the tone runs on.
        stopTime = Time.time + 0.25f;
    }

    private AudioClip GetClipA(char digit)
    {
        // Selects the row tone; letters match in either case, and any unlisted character yields a
        // null clip. For '5' this returns clip770.
        switch (char.ToUpper(digit))
        {
            case '1':
            case '2':
            case '3':
            case 'A':
                return clip697;
            case '4':
            case '5':
            case '6':
            case 'B':
                return clip770;
            case '7':
            case '8':
            case '9':
            case 'C':
                return clip852;
            case '*':
            case '0':
            case 'D':
            case '#':
                return clip941;
            default:
                return null;
        }
    }
    private AudioClip GetClipB(char digit)
    {
        // Selects the column tone; for '5' this returns clip1336, so '5' plays 770 and 1336
        // together.
        switch (char.ToUpper(digit))
        {
            case '*':
            case '1':
            case '4':
            case '7':
                return clip1209;
            case '0':
            case '2':
            case '5':
            case '8':
                return clip1336;
            case '3':
            case '6':
            case '9':
            case '#':
                return clip1477;
            case 'A':
            case 'B':
            case 'C':
            case 'D':
                return clip1633;
            default:
                return null;
        }
    }

    public void Stop()
    {
        lowToneSource.Stop();
        highToneSource.Stop();
    }

    private AudioSource CreateAudio()
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        // Looping keeps a clip sounding until Stop is called, whatever its length. Full 3D blend,
        // short distances and zero doppler keep the tone close to the object.
        source.loop = true;
        source.playOnAwake = false;
        source.spatialBlend = 1;
        source.reverbZoneMix = 0;
        source.rolloffMode = AudioRolloffMode.Logarithmic;
        source.minDistance = 0.1f;
        source.maxDistance = 0.5f;
        source.dopplerLevel = 0;
        source.volume = 1;
        return source;
    }
}
