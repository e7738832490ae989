/*
 * Drives a guitar or ukulele tuner screen: pitch readings from the native AudioProcess layer reach
 * the static tuneCallBack once startTune has registered it, and are forwarded to the instance set
 * in OnEnable. Each reading goes through dealWithFre, filterToneData and getEffectData, which keep
 * a four-reading window and reduce it to one averaged frequency. updateCursor then picks a string
 * from the active rule table (in auto mode) and either shows a match or moves and recolours the
 * cursor. The flags isShowMatch and isShowCursor decide whether the match animation and the cursor
 * fade coroutine run. Awake must wire the UI through initCursor before setTunerRule or
 * setInstument build the string buttons.
 */
using System;
using System.Collections.Generic;
using AOT;
using UnityEngine;
using System.Collections;
using AudioProcess;
using Assets.Scripts.MantleScene.Tuner;
using Assets.Scripts.Utils;
using DG.Tweening;
using UnityEngine.UI;
using UtilExtend;

/*调音界面*/
public class TunerLand : MonoBehaviour
{
    /// <summary>
    /// Sprite provider handed to each StringButton in initInstrumentModel and used by
    /// showCursorTextByImg for digit sprites.
    /// </summary>
    public CCStaveSpriteSet spriteSet;

    /// <summary>
    /// Guide line objects, one per string, rebuilt by initInstrumentModel; checkString indexes this
    /// list with the button index, so it must be as long as stringNameBtns.
    /// </summary>
    private List<GameObject> stringLineObjs = new List<GameObject>();

    private List<GameObject> stringNameObjs = new List<GameObject>();

    /// <summary>
    /// Buttons in string order, where index 0 is the first row of the active rule table; every
    /// per-string list and practice array is indexed the same way.
    /// </summary>
    private List<StringButton> stringNameBtns = new List<StringButton>();

    /// <summary>
    /// Only target of the static tuneCallBack; OnEnable sets it, so the most recently enabled
    /// TunerLand receives every reading.
    /// </summary>
    private static TunerLand instance = null;

    /// <summary>
    /// Guitar rules, high E first. getMatchPos reads each rule's pos, minFre, maxFre and fre, and
    /// getCursorOffset reads cursorStep. In this table the third and fourth numbers of neighbouring
    /// rows meet without overlapping, for example 288.0 and 288.01 between B and high E.
    /// </summary>
    public static TunerRule[] guitarRules = new TunerRule[]
    {
        new TunerRule(0, "E", 329.6f, 288.01f, 440.0f, 6.0f, "e"),
        new TunerRule(1, "B", 246.9f, 220.01f, 288.0f, 6.0f, "b"),
        new TunerRule(2, "G", 196.0f, 171.01f, 220.0f, 6.0f, "g"),
        new TunerRule(3, "D", 146.8f, 129.01f, 171.0f, 6.0f, "d"),
        new TunerRule(4, "A", 110.0f, 95.01f, 129.0f, 6.0f, "a"),
        new TunerRule(5, "E", 82.4f, 27.0f, 95.0f, 6.0f, "e"),
    };

    /// <summary>
    /// Ukulele rules, listed A, E, C, G rather than by pitch; getMatchPos scans in array order and
    /// takes the first rule whose range contains the reading.
    /// </summary>
    public static TunerRule[] ukuleleRules = new TunerRule[]
    {
        new TunerRule(0, "A", 440.0f, 415.01f, 630.0f, 6.0f, "a"),
        new TunerRule(1, "E", 329.6f, 293.01f, 358.0f, 6.0f, "e"),
        new TunerRule(2, "C", 261.63f, 222.01f, 293.0f, 6.0f, "c"),
        new TunerRule(3, "G", 392.0f, 358.01f, 414.0f, 6.0f, "g"),
    };

    /// <summary>
    /// Active rule table. Awake starts it on ukuleleRules; setTunerRule and setTunerInfo replace
    /// it.
    /// </summary>
    private TunerRule[] ruleArr;

    private List<AudioClip> guitarAcList = new List<AudioClip>();

    private List<AudioClip> ukuleleAcList = new List<AudioClip>();

    private GameObject instrumentModelObj;

    private GameObject instrumentModelContainerObj;

    private GameObject cursorTextObj;

    private GameObject tunerObj;

    private GameObject matchFlagObj;

    private GameObject cursorObj;

    private GameObject toggleObj;

    private GameObject leftTailObj;

    private GameObject rightTailObj;

    private UnityEngine.UI.Text cursorText;

    private ToggleSwitch toggle;

    private AudioSource audioSource;

    private List<AudioClip> audioClips = new List<AudioClip>();

    private AudioClip okClip;

    private AudioClip voiceCorrectAc;

    private AudioClip voiceHighAc;

    private AudioClip voiceLowAc;

    private AudioClip voiceConfirmAc;

    private List<GameObject> ImageTextObjs = new List<GameObject>();

    private string[] stringNames = {"E", "B", "G", "D", "A", "E"};

    /// <summary>
    /// Width of the cursor background; moveCursor keeps the cursor within half of it minus 36,
    /// which is 348 units either side of centre.
    /// </summary>
    private float cursorBgWidth = 768.0f;

    /// <summary>
    /// Filled once in Start from the tuner object's content size, and only if it is still zero.
    /// </summary>
    private Vector2 size = Vector2.zero;

    /// <summary>
    /// Sliding window of the latest readings, at most CHECK_MAX_COUNT long; dealWithFreData empties
    /// it while a match is shown.
    /// </summary>
    private List<Tuner.ToneData> toneDataQueue = new List<Tuner.ToneData>();

    private int instrumentIndex; /*0 guitar, 1 ukulele*/

    /// <summary>
    /// Outer frequency bounds from PitchUtil; readings outside them are ignored by getEffectData
    /// and map to string 0 in getMatchPos.
    /// </summary>
    private float instrumentMaxFre = PitchUtil.MaxFre;

    private float instrumentMinFre = PitchUtil.MinFre;

    /// <summary>
    /// String the current reading is compared against; auto detection, a button click or
    /// setAutoMode changes it.
    /// </summary>
    private int currentIndex = 0;

    private bool isRecording = false;

    /// <summary>
    /// Window size: getEffectData runs only once four readings are queued, and at least three of
    /// them must agree.
    /// </summary>
    private int CHECK_MAX_COUNT = 4;

    private int CHECK_MIN_COUNT = 3;

    /// <summary>
    /// Written into freAmp of every accepted filtered reading in place of the measured amplitude.
    /// </summary>
    public int SOUND_MAX = -24;

    private int textWidth = 24;

    int samplingRate = 32000; /*44100 32000 48000*/

    /// <summary>
    /// Indices of strings matched at least once, kept free of duplicates by matchOne and cleared
    /// whenever the rules change.
    /// </summary>
    private List<int> matchStrings = new List<int>();

    /// <summary>
    /// True from the moment a match is detected until matchAnim's final callback; meanwhile
    /// updateCursor returns early and incoming readings are discarded.
    /// </summary>
    private bool isShowMatch = false;

    /// <summary>
    /// Set when a fresh reading is displayed; resetCursorAnim stops its fade as soon as it sees
    /// this set.
    /// </summary>
    private bool isShowCursor = false;

    /// <summary>
    /// Gate checked by tuneCallBack; while false every reading is dropped.
    /// </summary>
    public bool isDoTunering = false;

    string instrument = "GuitarLandModel";

    /// <summary>
    /// Prefab names under Prefabs/Tuner, indexed by the instrument number passed to
    /// updateInstrument.
    /// </summary>
    string[] instruments = new string[]
    {
        "GuitarLandModel", "UkuleleLandModel"
    };

    /// <summary>
    /// Upper bound used by getOffset and updateCursor when validating a string index.
    /// </summary>
    private int ruleLength = 6;

    /// <summary>
    /// Number of string buttons initInstrumentModel builds and updateStringName relabels.
    /// </summary>
    private int stringNum = 6;

    private GameObject closeBtnObj;

    private Button closeButton;

    private bool isSpecialTunerMode = false;

    /// <summary>
    /// Strings whose spoken confirmation has already played, so playOkVoice speaks it only once per
    /// string; created in Start.
    /// </summary>
    Dictionary<int, bool> _tunerOkStringDic;
    public void setSpecialTunerMode(bool isSpecial)
    {
        isSpecialTunerMode = isSpecial;
    }

    /// <summary>
    /// In auto mode the string is chosen from each reading; in manual mode currentIndex stays where
    /// the user put it.
    /// </summary>
    private bool isAutoMode = true;

    private int recognizeMode = 2;

    public void setRecognizeMode(int mode)
    {
        recognizeMode = mode;
    }

    /// <summary>
    /// True registers the callback and starts tuning through startTune; false stops through
    /// stopTune.
    /// </summary>
    public void setRecognizeEnable(bool enable)
    {
        Debug.Log("_____TunerLand setRecognizeEnable=" + enable);
        if (enable)
        {
            startTune();
        }
        else
        {
            stopTune();
        }
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }

    public void setAutoMode(bool bAuto)
    {
        setAutoMode(bAuto, currentIndex);
    }

    /// <summary>
    /// In auto mode checkString(index, false) only clears the highlight of that one string; in
    /// manual mode checkString(index, true) highlights it and clears every other string.
    /// </summary>
    public void setAutoMode(bool bAuto, int index)
    {
        isAutoMode = bAuto;
        currentIndex = index;
        toggle.setTurnOn(bAuto);
        if (isAutoMode)
        {
            checkString(currentIndex, false);
        }
        else
        {
            checkString(currentIndex, true);
        }
    }

    /*切换乐器*/
    public void setInstument(int index)
    {
        if (index == 1) /*尤克里里*/
        {
            setTunerRule(1, ukuleleRules, 4);
        }
        else /*吉他*/
        {
            setTunerRule(0, guitarRules, 6);
        }
    }

    /// <summary>
    /// num must not exceed the length of data or of the model's StringName children, because
    /// initInstrumentModel indexes ruleArr up to stringNum.
    /// </summary>
    public void setTunerRule(int instrument, TunerRule[] data, int num)
    {
        // stringNum is set even when data is null, in which case the previous ruleArr and
        // ruleLength stay.
        instrumentIndex = instrument;
        stringNum = num;
        if (data != null)
        {
            ruleArr = data;
            ruleLength = ruleArr.Length;
        }

        // Every rule change returns to auto mode on string 0; toggle comes from initCursor, so
        // Awake must have run.
        currentIndex = 0;

        isAutoMode = true;
        toggle.setTurnOn(true);
        matchStrings.Clear();

        // The model prefab is swapped first because initInstrumentModel reads the StringName and
        // Head children of the new model.
        updateInstrument(instrumentIndex);
        initInstrumentModel();
    }

    /// <summary>
    /// Replaces the rule table with one built by PitchUtil for at most TUNER_MAX_STRING_LENGTH
    /// strings, relabelling the existing buttons without rebuilding them. A null or empty result
    /// leaves the old rules, although matchStrings has already been cleared.
    /// </summary>
    public void setTunerInfo(TunerInfo info)
    {
        matchStrings.Clear();

        TunerRule[] tmpRuleArr = PitchUtil.initSpecialTuner(info, TUNER_MAX_STRING_LENGTH);
        if (tmpRuleArr != null && tmpRuleArr.Length > 0)
        {
            ruleArr = tmpRuleArr;
            updateStringName();
        }
    }

    /// <summary>
    /// Relabels and unchecks the first stringNum buttons from ruleArr; both lists need at least
    /// stringNum entries.
    /// </summary>
    private void updateStringName()
    {
        for (int i = 0; i < stringNum; i++)
        {
            StringButton strBtn = stringNameBtns[i];
            string resName = ruleArr[i].resName.ToLower();
            strBtn.setStringName(resName);
            strBtn.check(false);
            strBtn.setSelect(false);
        }
    }

    /// <summary>
    /// Out-of-range indices do nothing. The old child named instrumentModel is removed before the
    /// new one is attached, and the new one takes the same name so the next swap finds it.
    /// </summary>
    private void updateInstrument(int instrument)
    {
        if (instrument >= 0 && instrument < instruments.Length)
        {
            string newInstrument = instruments[instrument];
            string instrumentPath = "Prefabs/Tuner/" + newInstrument;
            instrumentModelObj =
                UnityEngine.Object.Instantiate(Resources.Load(instrumentPath)) as GameObject;
            if (instrumentModelObj != null)
            {
                GameObject tmpObj =
                    instrumentModelContainerObj.getChildByName("instrumentModel");
                if (tmpObj != null)
                {
                    tmpObj.removeFromParent();
                }

                instrumentModelObj.setParent(instrumentModelContainerObj);

                instrumentModelObj.setAnchorsPoint(new Vector2(0.5f, 0.5f));
                instrumentModelObj.setAnchorPoint(new Vector2(0.5f, 0.5f));
                instrumentModelObj.setPosition(Vector2.zero);

                instrumentModelObj.name = "instrumentModel";
            }
        }
    }

    private void initDefaultModel()
    {
        setTunerRule(1, ukuleleRules, 4);
    }

    public void setSpriteSet(CCStaveSpriteSet set)
    {
        spriteSet = set;
    }

    /// <summary>
    /// Picks a default rule table and caches the UI children before any external setter can call
    /// into them.
    /// </summary>
    void Awake()
    {
        ruleArr = ukuleleRules;
        spriteSet = CCStaveSpriteSet.Instance;
        CCStaveSpriteSet.Instance.setOnParent(base.gameObject);
        initCursor();

        okClip = Resources.Load("Audios/ok") as AudioClip;
    }

    /// <summary>
    /// Called by the engine when the screen is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (!PlatformUtil.isAndroid())
        {
            instance = null;
        }
    }

    // Use this for initialization
    void Start()
    {
        _tunerOkStringDic = new Dictionary<int, bool>();
        // Shows the cursor centred and white, with text 0.
        resetCursor(0);

        if (size.Equals(Vector2.zero))
        {
            size = tunerObj.getContentSize();
        }
    }

    /// <summary>
    /// Registers this component as the target of the static tuneCallBack.
    /// </summary>
    private void OnEnable()
    {
        instance = this;
    }

    /// <summary>
    /// Hands the static callback to AudioProcess and turns on only the tuning calculation, with
    /// chord calculation and ES switched off.
    /// </summary>
    public void startTune()
    {
        AudioProcess.AudioProcess.audioCallBackWith(tuneCallBack, 2);
        AudioProcess.AudioProcess.enableChordCal(0);
        AudioProcess.AudioProcess.enableTuneCal(1);
        AudioProcess.AudioProcess.enableCal(1);
        AudioProcess.AudioProcess.enableES(0);

        isRecording = true;
        isDoTunering = true;
    }

    /// <summary>
    /// Switches off the tuning calculation without unregistering the callback; clearing
    /// isDoTunering makes tuneCallBack drop any later readings.
    /// </summary>
    public void stopTune()
    {
        AudioProcess.AudioProcess.enableTuneCal(0);
        resetCursor(0);
        isRecording = false;
        isDoTunering = false;
    }

    private void onAutoModeSwitch(bool bAuto)
    {
        setAutoMode(bAuto, currentIndex);
    }

    public void setDoTunering(bool b)
    {
        isDoTunering = b;
        resetCursor(0);
    }

    /// <summary>
    /// Static and marked MonoPInvokeCallback so the native audio layer can call it under AOT
    /// compilation; it reaches the UI only through instance.
    /// </summary>
    [MonoPInvokeCallback(typeof(AudioProcess.TuneCallBackDelegate))]
    public static void tuneCallBack(float fre, float amp)
    {
        if (!instance.isDoTunering)
        {
            return;
        }

        if (PlatformUtil.isAndroid())
        {
            instance.dealWithFre(fre, amp);
        }
        else
        {
            instance.dealWithFre(fre, amp);
        }
    }

    private void playSound(float fre, int index, bool isOK)
    {
    }

    /// <summary>
    /// A checked click switches to manual mode on that string, and an unchecked click returns to
    /// auto mode; negative indices are ignored.
    /// </summary>
    public void onStringClick(int index, bool check)
    {
        if (index >= 0)
        {
            setAutoMode(!check, index);
            if (check)
            {
                playSound(0, 0, false);
            }
        }
    }

    /// <summary>
    /// Wraps the raw reading into a ToneData; the measured amplitude is kept only until
    /// getEffectData replaces it.
    /// </summary>
    private void dealWithFre(float fre, float amp)
    {
        Tuner.ToneData toneData = new Tuner.ToneData();
        toneData.fre = fre;
        toneData.freAmp = amp;
        instance.dealWithFreData(toneData);
    }

    /// <summary>
    /// The filtered value gates whether the cursor moves, and updateCursor receives that smoothed
    /// frequency. While a match is being shown, the window is flushed so stale readings do not carry
    /// over afterwards.
    /// </summary>
    void dealWithFreData(Tuner.ToneData data)
    {
        Tuner.ToneData toneData = instance.filterToneData(data);

        if (!isShowMatch)
        {
            if (instance.checkToneData(toneData))
            {
                isShowCursor = true;
                instance.updateCursor(toneData.fre);
            }
        }
        else
        {
            instance.toneDataQueue.Clear();
        }
    }

    /// <summary>
    /// A reading counts only when its frequency is positive; rejected filter results are therefore
    /// never drawn.
    /// </summary>
    bool checkToneData(Tuner.ToneData toneData)
    {
        return toneData.fre > 0;
    }

    /// <summary>
    /// Every reading, including non-positive ones, enters the window and pushes the oldest out. A
    /// result comes back only when the new reading is positive and the window is full.
    /// </summary>
    Tuner.ToneData filterToneData(Tuner.ToneData toneData)
    {
        Tuner.ToneData tmpToneData = new Tuner.ToneData();

        // The window is appended to, trimmed and read under one lock.
        lock (toneDataQueue)
        {
            toneDataQueue.Add(toneData);
            while (toneDataQueue.Count > CHECK_MAX_COUNT)
            {
                toneDataQueue.RemoveAt(0);
            }

            if (!checkToneData(toneData))
            {
                return tmpToneData;
            }

            if (toneDataQueue.Count < CHECK_MAX_COUNT)
            {
                return tmpToneData;
            }

            tmpToneData = getEffectData(toneDataQueue);
        }


        return tmpToneData;
    }

    /// <summary>
    /// Needs at least three readings in (instrumentMinFre, instrumentMaxFre]. It sorts them, takes
    /// the median and averages those within 1 Hz of it. Example: 110.2, 110.5, 110.4 and 146.0 sort
    /// to 110.2, 110.4, 110.5, 146.0; the median is (110.4 + 110.5) / 2 = 110.45; three values lie
    /// within 1 Hz, so the result is 110.37 Hz.
    /// </summary>
    private Tuner.ToneData getEffectData(List<Tuner.ToneData> toneDatas)
    {
        Tuner.ToneData tmpToneData = new Tuner.ToneData();

        int effectCount = 0;
        for (int i = 0; i < toneDatas.Count; i++)
        {
            if (toneDatas[i].fre <= instrumentMaxFre && toneDatas[i].fre > instrumentMinFre)
            {
                effectCount++;
            }
        }

        if (effectCount < CHECK_MIN_COUNT)
        {
            return tmpToneData;
        }

        Tuner.ToneData[] tmpToneDatas = new Tuner.ToneData[effectCount];
        int tmpCount = 0;
        for (int i = 0; i < toneDatas.Count; i++)
        {
            if (toneDatas[i].fre <= instrumentMaxFre && toneDatas[i].fre > instrumentMinFre)
            {
                tmpToneDatas[tmpCount] = toneDatas[i];
                tmpCount++;
            }
        }

        //sort from min to max
        for (int i = 0; i < tmpToneDatas.Length - 1; i++)
        {
            for (int j = 0; j < tmpToneDatas.Length - 1 - i; j++)
            {
                if (tmpToneDatas[j].fre > tmpToneDatas[j + 1].fre)
                {
                    Tuner.ToneData tmpData = tmpToneDatas[j];
                    tmpToneDatas[j] = tmpToneDatas[j + 1];
                    tmpToneDatas[j + 1] = tmpData;
                }
            }
        }

        // For an even count the median is the mean of indices (n-1)/2 and n/2 (1 and 2 for four
        // values); for an odd count it is index (n-1)/2.
        float centerFre = 0;
        if (tmpToneDatas.Length % 2 == 0)
        {
            centerFre = (tmpToneDatas[(tmpToneDatas.Length - 1) / 2].fre +
                         tmpToneDatas[tmpToneDatas.Length / 2].fre) / 2.0f;
        }
        else
        {
            centerFre = tmpToneDatas[(tmpToneDatas.Length - 1) / 2].fre;
        }

        float effectFre = 0;
        float effectCount2 = 0;
        for (int i = 0; i < tmpToneDatas.Length; i++)
        {
            if (Mathf.Abs(tmpToneDatas[i].fre - centerFre) < 1.0f)
            {
                effectFre += tmpToneDatas[i].fre;
                effectCount2++;
            }
        }

        // Fewer than three readings close to the median means the window disagrees, and the result
        // is left empty.
        if (effectCount2 >= CHECK_MIN_COUNT)
        {
            tmpToneData.fre = effectFre / effectCount2;
            tmpToneData.freAmp = SOUND_MAX;
        }

        return tmpToneData;
    }

    /// <summary>
    /// Looks up the fixed child names of the tuner prefab; each named child must exist, because the
    /// results are used without null checks.
    /// </summary>
    private void initCursor()
    {
        tunerObj = gameObject;

        instrumentModelContainerObj =
            gameObject.getChildByName("instrumentModelContainer");

        GameObject cursorBgObj = tunerObj.getChildByName("cursor_bg");
        leftTailObj = cursorBgObj.getChildByName("left");
        rightTailObj = cursorBgObj.getChildByName("right");
        cursorTextObj = tunerObj.getChildByName("offsetObj");
        matchFlagObj = tunerObj.getChildByName("match_flag");
        cursorObj = tunerObj.getChildByName("cursor");

        toggleObj = tunerObj.getChildByName("ToggleSwitch");
        toggle = toggleObj.GetComponent<ToggleSwitch>();

        cursorText = cursorTextObj.GetComponent<Text>();

        audioSource = tunerObj.GetComponent<AudioSource>();
		// An AudioSource is added only when the prefab lacks one, with playOnAwake off so it stays
		// silent until playOkVoice.
		if(audioSource == null)
		{
			audioSource = tunerObj.AddComponent<AudioSource>();
			audioSource.playOnAwake = false;
		}

        ImageTextObjs.Clear();
        GameObject tmpObj = cursorTextObj.getChildByName("text0");
        ImageTextObjs.Add(tmpObj);
        tmpObj = cursorTextObj.getChildByName("text1");
        ImageTextObjs.Add(tmpObj);
        tmpObj = cursorTextObj.getChildByName("text2");
        ImageTextObjs.Add(tmpObj);

        toggle.setCallBack(onAutoModeSwitch);
    }

    /// <summary>
    /// Zero or less resets at once. Any positive value starts the fade coroutine, whose length is
    /// fixed at 1601 ms whatever value is passed.
    /// </summary>
    private void resetCursor(int millisecond)
    {
        if (millisecond <= 0)
        {
            resetCursor();
        }
        else
        {
            instance.StartCoroutine("resetCursorAnim");
        }
    }

    /// <summary>
    /// Fades the cursor, its text and both tails from alpha 1 towards 0 over 1.601 s, for example
    /// to about 0.5 after 0.8 s. A match or a new reading ends the loop early, and the cursor is
    /// then reset.
    /// </summary>
    private IEnumerator resetCursorAnim()
    {
        int ms = 1600 + 1;
        float ftime = ms * 1.0f / 1000;
        float alpha = 0;

        matchFlagObj.setVisible(false);
        cursorObj.setVisible(true);

        float timeCount = 0;
        while (timeCount < ftime && !isShowMatch && !isShowCursor)
        {
            alpha = 1.0f - timeCount / ftime;

            cursorTextObj.setAlphaAll(alpha);
            cursorObj.setAlphaAll(alpha);
            leftTailObj.setAlphaAll(alpha);
            rightTailObj.setAlphaAll(alpha);

            timeCount += Time.deltaTime;
            yield return 0;
        }

        resetCursor();

        yield return 0;
    }

    /// <summary>
    /// Puts the cursor back at the centre, opaque and white, with text 0 and both tails at zero
    /// width.
    /// </summary>
    private void resetCursor()
    {
        matchFlagObj.setVisible(false);

        cursorObj.setVisible(true);
        cursorObj.setPositionX(0);
        cursorObj.setAlphaAll(1.0f);
        cursorObj.setColorAll(Color.white);

        cursorTextObj.setVisible(true);
        cursorTextObj.setAlphaAll(1.0f);
        showCursorText(0);

        cursorTextObj.setAlphaAll(1.0f);
        cursorTextObj.setPositionX(0);
        cursorTextObj.setColorAll(Color.white);

        leftTailObj.setAlphaAll(1);
        rightTailObj.setAlphaAll(1);

        rightTailObj.setContentSizeX(0);
        leftTailObj.setContentSizeX(0);
    }

    /// <summary>
    /// Without a Head child nothing is rebuilt. Otherwise button i comes from StringName(i+1) on
    /// the model and its line from String(i+1) under Head, and each line starts hidden.
    /// </summary>
    private void initInstrumentModel()
    {
        if (instrumentModelObj == null)
        {
            instrumentModelObj =
                instrumentModelContainerObj.getChildByName("instrumentModel");
        }

        GameObject tmpObj = instrumentModelObj.getChildByName("Head");
        if (tmpObj == null)
        {
            return;
        }

        if (instrumentModelObj != null)
        {
            stringNameBtns.Clear();
            stringNameObjs.Clear();
            stringLineObjs.Clear();

            for (int i = 0; i < stringNum; i++)
            {
                string tmpStr = "StringName" + (i + 1);
                GameObject obj = instrumentModelObj.getChildByName(tmpStr);
                stringNameObjs.Add(obj);
                StringButton mBtn = obj.GetComponent<StringButton>();
                mBtn.setSpriteSet(spriteSet);
                string resName = ruleArr[i].resName.ToLower();
                mBtn.setStringName(resName);
                mBtn.index = i;
                // Button clicks come back through onStringClick with the button's own index.
                mBtn.clickImpl = onStringClick;

                stringNameBtns.Add(mBtn);

                tmpStr = "String" + (i + 1);
                obj = tmpObj.getChildByName(tmpStr);
                obj.setVisible(false);
                stringLineObjs.Add(obj);
            }
        }
    }

    private void updateUIForDragPos(float fre)
    {
        if (fre > 0)
        {
            if (isAutoMode)
            {
                int index = getMatchPos(fre);
                if (index >= 0 && index < ruleLength)
                {
                    currentIndex = index;
                    checkString(index, true);
                }
            }
            else
            {
            }

            float offset = getOffset(currentIndex, fre);
            if (Mathf.Abs(offset) < 1.0f)
            {
                matchOne(currentIndex, false);
            }
        }
        else
        {
        }
    }

    private void updateCursor(float fre) {
        updateCursor(fre, true);
    }

    /// <summary>
    /// Re-enables every string button and shows the mode toggle again.
    /// </summary>
    public void removePracticeRule() {
        if (toggleObj != null) {
            toggleObj.setVisible(true);
        }

        int c = stringNameBtns.Count;
        for (int i = 0; i < c; ++i) {
            StringButton strBtn = stringNameBtns[i];
            strBtn.setEnable(true);
        }
    }

    /// <summary>
    /// Invoked by matchOne once checkTunerSuccess reports every required string selected.
    /// </summary>
    public void setSuccessCallback(VoidCallback callback) {
        successCallback = callback;
    }

    private void updateStringByPracticeRule(int[] practiceRuleArr) {
        int pracLen = 0;
        int val = 0;
        int indexVal = -1;
        bool isMuteExisted = false;
        if (practiceRuleArr == null || practiceRuleArr.Length == 0) {
            return;
        }
        pracLen = practiceRuleArr.Length;
        if (stringNameObjs != null && pracLen == stringNameObjs.Count) {
            for (int i = 0; i < pracLen; ++i) {
                val = practiceRuleArr[i];
                StringButton strBtn = stringNameBtns[i];
                if (val == 0) {
                    strBtn.setEnable(false);
                    isMuteExisted = true;
                } else {
                    strBtn.setEnable(true);
                    if (indexVal == -1)
                    {
                        indexVal = i;
                    } else {
                        indexVal = -2;
                    }
                }
            }
        }

        if (toggleObj != null) {
            toggleObj.setVisible(!isMuteExisted);
        }
        if (indexVal >= 0) {
            checkString(indexVal, true);
        }
    }

    /// <summary>
    /// Uses the string index as it stands after auto detection. A reading within 1 Hz of that
    /// string's target counts as a match; otherwise the cursor moves by the Hz offset times the
    /// rule's cursorStep, so with a step of 6 an A string read at 112.5 Hz moves 2.5 × 6 = 15 units
    /// right.
    /// </summary>
    private void updateCursor(float fre, bool needAnim)
    {
        if (isShowMatch)
        {
            return;
        }
        if (fre > 0)
        {
            if (isAutoMode)
            {
                int index = getMatchPos(fre, instance.practiceRuleArr);
                if (index >= 0 && index < ruleLength)
                {
                    currentIndex = index;
                    checkString(index, true);
                }
            }
            else
            {

            }

            float offset = getOffset(currentIndex, fre);
            if (Mathf.Abs(offset) < 1.0f)
            {
                Debug.Log("Match________________________" + currentIndex);

                cursorTextObj.setVisible(false);
                cursorObj.setVisible(false);
                matchFlagObj.setVisible(true);

                isShowMatch = true;
                // The fade is stopped so it cannot reset the cursor over the match flag.
                StopCoroutine("resetCursorAnim");
                matchOne(currentIndex, needAnim);

                // On Android the confirmation voice is queued onto the main thread through Loom;
                // on other platforms it plays directly.
                if (PlatformUtil.isAndroid()) {
                    Loom.QueueOnMainThread(() => {
                        playOkVoice(currentIndex);
                    });
                } else {
                    playOkVoice(currentIndex);
                }
            }
            else
            {
                float curOff = 0;
                cursorTextObj.setVisible(true);
                cursorObj.setVisible(true);
                matchFlagObj.setVisible(false);

                curOff = getCursorOffset(currentIndex, fre);
                /*调音文字*/
                showCursorText(offset);
                // A running fade is cancelled before moveCursor starts a new one.
                instance.StopCoroutine("resetCursorAnim");
                moveCursor(curOff, needAnim);
                Debug.Log("currentIndex________________" + currentIndex + "_______fre______________" + fre + "_____curOff_________" + curOff);
                calNeedPlayVoice(currentIndex, fre, curOff);
            }
        }
        else
        {
        }
    }

    /// <summary>
    /// A negative _curWrongTimes or missing voice data turns spoken hints off. Otherwise every
    /// fifth off-target reading plays voiceArr[0] when sharp (positive offset) or voiceArr[1] when
    /// flat, and the counter starts again.
    /// </summary>
    private void calNeedPlayVoice(int curIndex, float fre, float curOffset) {
        if (_curWrongTimes < 0 || instance.tunerData == null || instance.tunerData.voiceArr == null || instance.tunerData.voiceArr.Length == 0) {
            return;
        }
        _curWrongTimes++;
        if (_curWrongTimes >= 5) {
            _curWrongTimes = 0;
            string voiceFileName = instance.tunerData.voiceArr[curOffset > 0 ? 0 : 1];
            AudioHelper.Instance.PlayMp3(voiceFileName);
        }
    }
    /// <summary>
    /// The first match of each string plays voiceArr[2] once; later matches, or a missing voice
    /// array, play the plain ok clip.
    /// </summary>
    private void playOkVoice(int curIndex) {
        if (instance.tunerData == null || instance.tunerData.voiceArr == null || instance.tunerData.voiceArr.Length == 0 || _tunerOkStringDic.ContainsKey(curIndex)) {
            audioSource.PlayOneShot(okClip);
        } else {
            _tunerOkStringDic.Add(curIndex, true);
            string voiceFileName = instance.tunerData.voiceArr[2];
            AudioHelper.Instance.PlayMp3(voiceFileName);
        }
    }

    private void moveCursor(float curOff) {
        moveCursor(curOff, true);
    }
    /// <summary>
    /// Clamps the cursor to ±348 units and stretches only the tail on its side. Flat is drawn in
    /// yellow on the left; sharp or zero in red on the right. Example: -500 becomes -348, so the
    /// left tail is 348 wide and the right tail 0.
    /// </summary>
    private void moveCursor(float curOff, bool needAnim) {
        float targetOff = curOff;
        if (Mathf.Abs(curOff) > cursorBgWidth / 2 - 36)
        {
            targetOff = cursorBgWidth / 2 - 36;
            if (curOff < 0)
            {
                targetOff *= (-1);
            }
        }
        float targetPos = Math.Abs(targetOff);

        /*移动指针*/
        if (curOff < 0)
        {
            leftTailObj.setContentSizeX(targetPos);
            rightTailObj.setContentSizeX(0);
            cursorObj.setColorAll(Color.yellow);
            cursorTextObj.setColorAll(Color.yellow);
        }
        else
        {
            cursorObj.setColorAll(Color.red);
            cursorTextObj.setColorAll(Color.red);
            rightTailObj.setContentSizeX(targetPos);
            leftTailObj.setContentSizeX(0);
        }

        cursorObj.setPositionX(targetOff);
        cursorTextObj.setPositionX(targetOff);

        isShowCursor = false;

        // isShowCursor is cleared just before scheduling the fade. A new reading sets it again,
        // which stops resetCursorAnim's loop.
        resetCursor(needAnim ? 1600 : 0);
    }

    /// <summary>
    /// Truncates towards zero, clamps to ±999 and prefixes positive values with a plus sign: 2.7
    /// shows "+2" and -0.4 shows "0".
    /// </summary>
    private void showCursorText(float off)
    {
        string val;
        int offV = (int)off;
        if (offV > 999)
        {
            offV = 999;
        }
        else if (offV < -999)
        {
            offV = -999;
        }

        if (offV > 0)
        {
            val = "+" + offV;
        }
        else
        {
            val = "" + offV;
        }

        cursorText.text = val;
    }

    private void showCursorTextByImg(float off, bool adjust)
    {
        int toff = (int)off;
        string str = Math.Abs((int)off) + "";
        int strLen = str.Length;
        int imgTotal = ImageTextObjs.Count;

        if (off > 999)
        {
            off = 999;
        }
        else if (off < -999)
        {
            off = -999;
        }


        /*reset*/
        cursorTextObj.setContentSizeX(textWidth * strLen);

        if (adjust ^ off < 0)
        {
            int index = strLen - 1;
            for (int i = imgTotal - 1; i >= 0; i--)
            {
                GameObject obj = ImageTextObjs[i];
                if (index >= 0)
                {
                    string itemStr = str.Substring(index, 1);
                    Sprite sp = spriteSet.getChordNameSprite(itemStr).clone<Sprite>();

                    obj.setVisible(true);
                    obj.setSpriteWithoutChangeSize(sp);
                }
                else
                {
                    obj.setVisible(false);
                }

                index--;
            }
        }
        else
        {
            int index = 0;
            for (int i = 0; i < imgTotal; i++)
            {
                GameObject obj = ImageTextObjs[i];
                if (index < str.Length)
                {
                    string itemStr = str.Substring(index, 1);
                    Sprite sp = spriteSet.getChordNameSprite(itemStr).clone<Sprite>();

                    obj.setVisible(true);
                    obj.setSpriteWithoutChangeSize(sp);
                }
                else
                {
                    obj.setVisible(false);
                }

                index++;
            }
        }
    }

    /// <summary>
    /// Records the string as matched once, marks its button selected and fires the success callback
    /// when checkTunerSuccess passes. The animation runs only when needAnim is true, and its final
    /// callback clears isShowMatch.
    /// </summary>
    private void matchOne(int index, bool needAnim)
    {
        if (needAnim)
        {
            matchAnim(index);
        }

        playSound(0, 0, true);

        if (!matchStrings.Contains(index))
        {
            matchStrings.Add(index);
        }

        selectString(index, true);
        if (checkTunerSuccess() && instance.successCallback != null) {
            instance.successCallback.Invoke();
        }
    }

    /// <summary>
    /// With no practice array, every button must be selected; otherwise only strings whose entry is
    /// not 0 must be. The practice array must not be longer than stringNameBtns.
    /// </summary>
    private bool checkTunerSuccess() {
        bool pracIsSuccess = false;
        int pracLen = 0;
        int unPracCount = 0;
        int[] combArr;
        int[] pracArr = instance.practiceRuleArr;
        if (pracArr == null || pracArr.Length == 0) {
            unPracCount = stringNameBtns.Count;
            pracArr = new int[unPracCount];
            for (int i = 0; i < unPracCount; ++i) {
                pracArr[i] = 1;
            }

        }
        pracLen = pracArr.Length;
        combArr = new int[pracLen];
        pracIsSuccess = true;
        for (int i = 0; i < pracLen; ++i) {
            int val = pracArr[i];
            StringButton strBtn = stringNameBtns[i];
            if (val == 0) {
                combArr[i] = -1;
            } else if (!strBtn.getIsSelected()) {
                pracIsSuccess = false;
                combArr[i] = 0;
            } else {
                combArr[i] = 1;
            }

        }
        return pracIsSuccess;
    }

    /// <summary>
    /// Out-of-range indices are ignored.
    /// </summary>
    private void selectString(int index, bool bSelected)
    {
        int count = 0;
        count = stringNameBtns.Count;
        if (index >= 0 && index < count)
        {
            StringButton btn = stringNameBtns[index];
            btn.setSelect(bSelected);
        }
    }

    /// <summary>
    /// The flag grows from half size to 1.2 over 0.5 s with a bounce, waits 1 s and fades over 0.5
    /// s, so readings are discarded for about 2 s. The final callback restores opacity, clears
    /// isShowMatch, resets the cursor and, in auto mode, unchecks the string.
    /// </summary>
    private void matchAnim(int index)
    {
        matchFlagObj.setVisible(true);
        cursorObj.setVisible(true);
        cursorObj.setPositionX(0);
        cursorObj.setColorAll(Color.green);

        matchFlagObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

        matchFlagObj.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f)
                   .SetEase(Ease.OutBounce).OnComplete(() =>
                                                     {
                                                         matchFlagObj
                                                                .GetComponent
                                                                <Image>()
                                                                .DOFade(0, 0.5f)
                                                                .SetDelay(1)
                                                                .OnComplete(() =>
                                                                            {
                                                                                matchFlagObj
                                                                                       .setOpacity
                                                                                (1);
                                                                                matchFlagObj
                                                                                       .setVisible
                                                                                (false);

                                                                                isShowMatch =
                                                                                    false;
                                                                                resetCursor();

                                                                                if (isAutoMode)
                                                                                {
                                                                                    checkString
                                                                                    (index,
                                                                                     false);
                                                                                }
                                                                            })
                                                                .SetAutoKill();
                                                     })
                   .SetAutoKill();
    }


    /// <summary>
    /// With bCheck true the highlight is exclusive: only index is checked with its line shown, and
    /// every other line is hidden and its button unchecked. With false only index is unchecked and
    /// the others are left alone. Invalid indices do nothing.
    /// </summary>
    private void checkString(int index, bool bCheck)
    {
        int tmpCount = 0;

        if (stringNameBtns == null || index < 0 ||
            index >= stringNameBtns.Count)
        {
            return;
        }

        tmpCount = stringNameBtns.Count;

        for (int i = 0; i < tmpCount; i++)
        {
            StringButton btn = stringNameBtns[i];
            GameObject lineObj = stringLineObjs[i];
            if (i == index)
            {
                btn.check(bCheck);
                lineObj.setVisible(bCheck);
            }
            else
            {
                if (bCheck)
                {
                    lineObj.setVisible(false);
                    if (btn.isCheck)
                    {
                        btn.check(false);
                    }
                }
            }
        }
    }

    private void clearButtonsStatus()
    {
        foreach(StringButton btn in stringNameBtns)
        {
            btn.setSelect(false);
            btn.check(false);
        }
    }

    /// <summary>
    /// Signed Hz difference from the string's target, with -9999 for an invalid index; a reading of
    /// 330.1 against 329.6 gives +0.5, which updateCursor treats as a match.
    /// </summary>
    private float getOffset(int matchIndex, float fre)
    {
        float offset = -9999;
        if (matchIndex >= 0 && matchIndex < ruleLength)
        {
            float targetFre = ruleArr[matchIndex].fre;
            offset = fre - targetFre;
        }

        return offset;
    }

    /// <summary>
    /// Passes the -9999 sentinel on as -9000; valid offsets are scaled by the rule's cursorStep
    /// into cursor units.
    /// </summary>
    private float getCursorOffset(int matchIndex, float fre)
    {
        float offset = -9000;
        float off = 0;
        off = getOffset(matchIndex, fre);
        if (off > -9000)
        {
            offset = off * ruleArr[matchIndex].cursorStep;
        }

        return offset;
    }


    /// <summary>
    /// Falls back to the plain search unless the practice array matches the rule count. Strings
    /// whose entry is 0 are skipped; the first range that contains the reading wins, and until then
    /// the practiced string with the nearest target is kept. Readings outside the instrument bounds
    /// give 0, and the result is the rule's pos, not its array index.
    /// </summary>
    private int getMatchPos(float fre, int[] practiceRuleArr)
    {
        int pos = 0;
        int rulelength = 0;
        int isPractice = 0;
        float minOffset = 1000;
        rulelength = ruleArr.Length;
        if (practiceRuleArr == null || practiceRuleArr.Length == 0 || practiceRuleArr.Length != rulelength) {
            return getMatchPos(fre);
        }
        if (fre > instrumentMinFre && fre < instrumentMaxFre)
        {
            for (int i = 0; i < rulelength; i++)
            {
                TunerRule tmpRule = ruleArr[i];
                isPractice = practiceRuleArr[i];
                if (isPractice == 0) {
                    continue;
                }
                if (fre <= tmpRule.maxFre && fre >= tmpRule.minFre)
                {
                    pos = tmpRule.pos;
                    break;
                }
                else
                {
                    if (minOffset > Math.Abs(tmpRule.fre - fre))
                    {
                        minOffset = Math.Abs(tmpRule.fre - fre);
                        pos = tmpRule.pos;
                    }
                }

            }
        }

        return pos;
    }
    /// <summary>
    /// First rule whose range contains the reading; readings outside every range or the instrument
    /// bounds give 0, which selects the first string.
    /// </summary>
    private int getMatchPos(float fre)
    {
        int pos = 0;
        if (fre > instrumentMinFre && fre < instrumentMaxFre)
        {
            int rulelength = 0;
            rulelength = ruleArr.Length;

            for (int i = 0; i < rulelength; i++)
            {
                TunerRule tmpRule = ruleArr[i];

                if (fre <= tmpRule.maxFre && fre >= tmpRule.minFre)
                {
                    pos = tmpRule.pos;
                    break;
                }
            }
        }

        return pos;
    }

    /// <summary>
    /// Bypasses filtering and drives the cursor with a raw frequency; 0 passes the check here, but
    /// updateCursor ignores non-positive values.
    /// </summary>
    public void testChange(float fre)
    {
        if (!isShowMatch)
        {
            if (fre >= 0)
            {
                isShowCursor = true;
                updateCursor(fre);
            }
        }
        else
        {
            toneDataQueue.Clear();
        }
    }

    private static AudioProcess.TuneCallBackDelegate ba;


    #region 特殊调音
        private TunerInfo _curTunerInfo;
        /// <summary>
        /// Cap on the number of strings passed to PitchUtil.initSpecialTuner.
        /// </summary>
        private const int TUNER_MAX_STRING_LENGTH = 20;

        private int _bitPlayTime;
        private int _curTunerDataIndex;
        private int[] _tunerDataTimes;
        private bool _doTunerPlaybacking = false;

        /// <summary>
        /// Per-string flags in button order, where 0 excludes the string from auto detection and
        /// from the success check.
        /// </summary>
        private int[] practiceRuleArr;
        /// <summary>
        /// Off-target reading counter for calNeedPlayVoice; a negative value disables spoken hints.
        /// </summary>
        private int _curWrongTimes;
        /// <summary>
        /// Supplies voiceArr, whose entries 0, 1 and 2 are the sharp, flat and in-tune voice files.
        /// </summary>
        private TunerData tunerData;
        private VoidCallback successCallback;
    #endregion
}
