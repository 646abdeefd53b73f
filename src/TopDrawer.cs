/*
 * Runs the drawer's phone puzzle as a small state machine. Picking up the receiver gives a dial
 * tone, keys (TopDrawerPhoneKey components added in Start) feed OnPhoneKey, and a matching number
 * starts the OnPhoneNumberEntered coroutine, which rings, plays the response and can start the
 * Wargames ending when the receiver sits on the coupler. Update drives an eight-second inactivity
 * timeout through dialtoneTimeout, and every path that leaves dialing sets it back to
 * float.MaxValue. Putting the receiver anywhere but the coupler hangs up and stops all coroutines,
 * while the restart hooks clear phone state and toggle the hidden drawer object.
 */
using System.Collections;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using System;

public class TopDrawer : Widget
{
    /// <summary>
    /// PlayerPrefs key holding a comma-separated list of the distinct numbers the player has
    /// connected to.
    /// </summary>
    public static string DialedNumbersKey = "DialedNumbers";

    /// <summary>
    /// Built from phoneNumbers in Start and keyed by number; it must hold the special entries
    /// "offhook" and "invalid", which are looked up directly by those keys.
    /// </summary>
    private Dictionary<string, PhoneNumberInfo> phoneBook = new Dictionary<string, PhoneNumberInfo>();
    [Serializable]
    public class PhoneNumberInfo
    {
        public string number;
        public AudioClip responeClip;
        public int numberOfRings = 1;
        public AudioClip callEndedClip;
        /// <summary>
        /// Extra plays after the first, so 0 plays the response once.
        /// </summary>
        public int numberOfResponseRepeats;
        public bool isWargameEnding;
        public bool isLoopingResponse;
        public bool isEndingLooping;
        public string subtitle;
    }

    public AudioClip dialToneSound;
    public AudioClip hangUpSound;
    public AudioClip ringingSound;
    public AudioClip modemHandshakeSound;
    public GameObject[] phoneKeys;
    public PhoneNumberInfo[] phoneNumbers;
    public SlotForHoldable couplerSlot;
    public Transform hammerPryPos;

    [SerializeField]
    private GameObject hiddenDrawer;

    private Receiver receiver;
    private DtmfPlayer dtmf;
    /// <summary>
    /// Time.time after which dialing gives up; float.MaxValue means no timeout is pending.
    /// </summary>
    private float dialtoneTimeout;
    private StringBuilder dialedNumber = new StringBuilder(10);
    private bool isCouplerRevealed;
    /// <summary>
    /// Set from isWargameEnding when a call connects; if the receiver is then put on the coupler,
    /// the receiver widget gets locked.
    /// </summary>
    private bool isConnectingToModem;
    private enum PhoneState { Idle, DialTone, DialingNumber, Ringing, Connected };
    private PhoneState phoneState;

    /// <summary>
    /// True only while the receiver rests in couplerSlot; the put-down and pick-up callbacks set
    /// and clear it.
    /// </summary>
    public bool IsReceiverOnCoupler { get; private set; }

    protected override void Start()
    {
        dialtoneTimeout = float.MaxValue;

        receiver = Game.instance.topDrawerReceiverWidget;
        dtmf = receiver.GetComponentInChildren<DtmfPlayer>();

        // Each key's digit comes from the last character of its object name (read in its Awake),
        // and the key reports presses back through drawer.
        foreach (var key in phoneKeys)
        {
            var btnComponent = key.AddComponent<TopDrawerPhoneKey>();
            btnComponent.drawer = this;
        }

        // A repeated number in phoneNumbers makes Dictionary.Add throw here.
        for (int i = 0; i < phoneNumbers.Length; ++i)
            phoneBook.Add(phoneNumbers[i].number, phoneNumbers[i]);

        phoneState = PhoneState.Idle;
    }

	void Update () 
    {
	    // StartCoroutine runs OnPhoneNumberEntered up to its first yield at once, and that sets
	    // the timeout back to float.MaxValue, so the busy signal starts only once.
	    if ((phoneState == PhoneState.DialTone || phoneState == PhoneState.DialingNumber) && Time.time > dialtoneTimeout)
        {
            // busy signal
            StartCoroutine(OnPhoneNumberEntered(phoneBook["offhook"]));
        }
	}

    protected override void OnRestartBegin()
    {
        // The hidden drawer object is switched off for the length of the restart and reveal
        // animations and switched back on when they end.
        hiddenDrawer.SetActive(false);

        base.OnRestartBegin();
    }

    protected override void OnRestartEnd()
    {
        hiddenDrawer.SetActive(true);

        // Silences all phone audio and returns to Idle so nothing from the previous run keeps
        // playing or counting down.
        dtmf.Stop();
        receiver.audioSource.Stop();
        audioSource.Stop();
        phoneState = PhoneState.Idle;
        dialtoneTimeout = float.MaxValue;

        Game.instance.topDrawerReceiverWidget.OnDrawerClosed();

        isCouplerRevealed = false;
        IsReceiverOnCoupler = false;
        dialedNumber.Remove(0, dialedNumber.Length);
    }

    protected override void OnRevealBegin()
    {
        hiddenDrawer.SetActive(false);

        Game.instance.topDrawerReceiverWidget.Reveal();
        GetComponentInChildren<MorseCodeBook>().Reveal();
        GetComponentInChildren<FloppyDisk>().Reveal();
    }

    protected override void OnRevealEnd()
    {
        hiddenDrawer.SetActive(true);

        base.OnRevealEnd();
    }

    protected override string GetRestartTrigger()
    {
        // Without the coupler revealed, the drawer resets through a different animator trigger and
        // state.
        return isCouplerRevealed ? "Reset" : "ResetNoCoupler";
    }

    public override string GetRestartState()
    {
        return isCouplerRevealed ? "Reset" : "No_Coupler_Rest";
    }

    public void RevealCoupler()
    {
        // The guard keeps the reveal animation from replaying.
        if (isCouplerRevealed)
            return;

        TriggerAnimation("RevealCoupler", "Coupler_Reveal");
        isCouplerRevealed = true;
    }

    public override bool CanUse(UseContext context)
    {
        // The drawer itself can't be used by hand; only a held hammer interacts with it.
        return false;
    }

    public override bool CanBeUsedByHeld(UseContext useContext)
    {
        return useContext.held is Hammer;
    }

    public void OnPhoneKey(TopDrawerPhoneKey key)
    {
        // Keys do nothing unless a dial tone is up or a number is in progress, so presses while
        // idle, ringing or connected are ignored.
        if (phoneState != PhoneState.DialTone && phoneState != PhoneState.DialingNumber)
            return;

        phoneState = PhoneState.DialingNumber;
        // Each digit restarts the eight-second timeout.
        dialtoneTimeout = Time.time + 8.0f;

        receiver.audioSource.Stop();
        dtmf.PlayDigit(key.digit);

        dialedNumber.Append(key.digit);
        Debug.LogFormat("Key pressed: {0} Current dialed number: {1}", key.digit, dialedNumber.ToString());

        string numString = dialedNumber.ToString();
        // The book is checked only at these lengths, and a match calls right away, so a 3-digit
        // entry connects on the third key. Ten digits with no match play the "invalid" entry, and
        // lengths in between just keep collecting digits.
        if (numString.Length == 1
            || numString.Length == 3
            || numString.Length == 6
            || numString.Length == 7
            || numString.Length == 10)
        {
            PhoneNumberInfo info;
            if (phoneBook.TryGetValue(numString, out info))
            {
                StartCoroutine(OnPhoneNumberEntered(info));
            }
            else if (numString.Length == 10)
            {
                StartCoroutine(OnPhoneNumberEntered(phoneBook["invalid"]));
            }
        }
    }

    IEnumerator OnPhoneNumberEntered(PhoneNumberInfo phoneNumberInfo)
    {
        // Leaving the dialing states stops Update's timeout and makes OnPhoneKey ignore further
        // presses.
        dialtoneTimeout = float.MaxValue;
        phoneState = PhoneState.Ringing;

        AudioClip phoneResponseClip = phoneNumberInfo.responeClip;
        int numberOfRings = phoneNumberInfo.numberOfRings;
        int numberOfResponses = phoneNumberInfo.numberOfResponseRepeats + 1;
        bool shouldLoop = phoneNumberInfo.isLoopingResponse;

        // Ring a certain amount of times
        for (int i = 0; i < numberOfRings && phoneState == PhoneState.Ringing; ++i)
        {
            receiver.audioSource.clip = ringingSound;
            receiver.audioSource.Play();
            yield return new WaitForSeconds(ringingSound.length);
        }

        // Save the number if it's new
        if (phoneNumberInfo.number != "offhook" && phoneNumberInfo.number != "invalid")
        {
            string dialedNumbers = PlayerPrefs.GetString(DialedNumbersKey, string.Empty);
            List<string> numbers = string.IsNullOrEmpty(dialedNumbers) ? new List<string>() : dialedNumbers.Split(',').ToList();

            if (numbers.FindIndex(x => x == phoneNumberInfo.number) == -1)
            {
                // Counts the new number too: with nine saved numbers, the tenth distinct one
                // unlocks the achievement, and later new numbers call the unlock again.
                if (numbers.Count + 1 >= 10)
                {
                    Game.instance.UnlockAchievement(SteamGame.Achievement.ACH_WARDIALING);
                }

                dialedNumbers += (dialedNumbers.Length > 0 ? "," : string.Empty) + phoneNumberInfo.number;
                PlayerPrefs.SetString(DialedNumbersKey, dialedNumbers);
            }

            // For fun
            if (phoneNumberInfo.number == "8675309")
            {
                Game.instance.UnlockAchievement(SteamGame.Achievement.ACH_CALL_JENNY);
            }
            if (phoneNumberInfo.number == "6529770")
            {
                Game.instance.UnlockAchievement(SteamGame.Achievement.ACH_SAUSAGE_KING);
            }
        }

        // If we're still waiting for a connection
        if (phoneState == PhoneState.Ringing)
        {
            phoneState = PhoneState.Connected;

            receiver.audioSource.clip = phoneResponseClip;
            receiver.audioSource.loop = shouldLoop;

            // If it's a looping response, no handshake or anything like that, just play it right away and return
            if (shouldLoop)
            {
                Game.instance.SetSubtitleText(phoneNumberInfo.subtitle, 5.0f);
                receiver.audioSource.Play();
                yield break;
            }

            // Set only once the call connects; OnReceiverPutDown reads it to lock the receiver
            // when it lands on the coupler.
            isConnectingToModem = phoneNumberInfo.isWargameEnding;

            // Play over the phone a certain amount of times
            for (int i = 0; i < numberOfResponses && phoneState == PhoneState.Connected; ++i)
            {
                receiver.audioSource.Play();
                Game.instance.SetSubtitleText(phoneNumberInfo.subtitle, phoneResponseClip.length + 0.25f);
                yield return new WaitForSeconds(phoneResponseClip.length);

                // if the player put the receiver on the hook early, that's it
                if (phoneNumberInfo.isWargameEnding && IsReceiverOnCoupler)
                {
                    StartWargamesEnding();
                    yield break;
                }
            }

            // wait a little while before playing a goodbye
            yield return new WaitForSeconds(2.0f);

            // Unity object truthiness: a missing clip skips the goodbye.
            if (phoneNumberInfo.callEndedClip)
            {
                receiver.audioSource.clip = phoneNumberInfo.callEndedClip;
                receiver.audioSource.loop = phoneNumberInfo.isEndingLooping;
                receiver.audioSource.Play();

                yield return new WaitForSeconds(phoneNumberInfo.callEndedClip.length + 2.0f);
            }
        }
    }

    /// <summary>
    /// Reset to dial tone for re-dialing if the player hits the cradle button, or for wargames ending if the handshake is completed
    /// </summary>
    public void ResetDialTone()
    {
        // Clears the dialed digits so the next key starts a fresh number, and rearms the
        // eight-second timeout.
        receiver.audioSource.clip = dialToneSound;
        receiver.audioSource.Play();

        phoneState = PhoneState.DialTone;
        receiver.audioSource.loop = false;
        isConnectingToModem = false;

        dialtoneTimeout = Time.time + 8.0f;
        dialedNumber.Remove(0, dialedNumber.Length);
    }

    /// <summary>
    /// called from the receiver if the player picks it up from the coupler
    /// </summary>
    public void OnReceiverPickUp()
    {
        // Only a pickup from somewhere other than the coupler restarts the dial tone; lifting it
        // off the coupler just clears the flag.
        if (!IsReceiverOnCoupler)
        {
            ResetDialTone();
        }

        IsReceiverOnCoupler = false;
    }

    /// <summary>
    /// called from the receivier if the player puts it down
    /// </summary>
    public void OnReceiverPutDown(SlotForHoldable slot)
    {
        // Any slot other than couplerSlot counts as hanging up.
        IsReceiverOnCoupler = (slot == couplerSlot);
        dtmf.Stop();
        Game.instance.SetSubtitleText(string.Empty, 0.1f);

        // On the coupler the current call coroutine keeps running, so a Wargames response can
        // still reach StartWargamesEnding.
        if (IsReceiverOnCoupler)
        {
            if (isConnectingToModem)
            {
                Game.instance.topDrawerReceiverWidget.Lock();
            }
        }
        else
        {

            // Hanging up kills the call coroutine, clears looping audio and the timeout, and plays
            // the hang-up sound at low volume.
            StopAllCoroutines();

            receiver.audioSource.loop = false;
            receiver.audioSource.Stop();
            dialtoneTimeout = float.MaxValue;

            audioSource.clip = hangUpSound;
            audioSource.volume = 0.2f;
            audioSource.Play();
            phoneState = PhoneState.Idle;
        }
    }

    /// <summary>
    /// The caller must run this with StartCoroutine; it plays the modem handshake for two seconds
    /// and then stops it.
    /// </summary>
    public IEnumerator OnNegotiateHandshake()
    {
        receiver.audioSource.clip = modemHandshakeSound;
        receiver.audioSource.Play();
        yield return new WaitForSeconds(2.0f);
        receiver.audioSource.Stop();
    }

    private void StartWargamesEnding()
    {
        receiver.audioSource.Stop();

        dialtoneTimeout = float.MaxValue;
        // Idle with no timeout, so Update and the phone keys stay inactive while the ending runs.
        phoneState = PhoneState.Idle;

        // not going to re-seat it, it's a modem, and the wargame ending is starting after this
        Game.instance.topDrawerReceiverWidget.Lock();

        Game.instance.SetModeEnding(Ending.Wargames);
    }
}
