/*
 * Drives a kalimba tuning screen by filling a dropdown with a 17-key and a 10-key layout, passing
 * the matching note table to a KalimbaTuner, and starting the native audio pipeline and the tuner
 * once microphone permission is known. On Android, permission is read in Awake and may arrive
 * later through a native callback, so both Start and that callback go through startTuner, whose
 * flag lets setup happen once. Destroying the object stops the tuner, frees the audio and detaches
 * the callback.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AudioProcess;
public class KalimbaTunerScene : MonoBehaviour
{
    public Dropdown dropdown;
    public GameObject helperObj;
    public GameObject backObj;
    public KalimbaTuner tuner;
    private int instrument = 0;
    private bool isStopped = false;
    private bool isSpecialTunerMode = false;
    private bool isAudioReleased = false;

    private bool isInited = false;
    private bool hasPermission = false;

    private bool isPaused = false;
    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("APP_________________________OnApplicationPause " + pauseStatus);
        isPaused = pauseStatus;
    }

    private void OnEnable()
    {
        Umeng.Analytics.PageBegin("卡林巴调音器页");
    }

    private void OnDisable()
    {
        Umeng.Analytics.PageEnd("卡林巴调音器页");
    }
    // Use this for initialization
    void Awake()
    {
        ScreenResolution.SetAppropriateResolution(true);
        if (PlatformUtil.isAndroid())
        {
            // Awake runs before Start, so hasPermission is settled before Start first calls
            // startTuner; if it is false here, only the callback below can start the tuner.
            hasPermission = NativeBridgeHelper.getRecordPermission();
            NativeBridgeHelper.setCallback(onRecordPermission);
        }
        else
        {
            hasPermission = true;
        }
    }

    private void onRecordPermission(bool b)
    {
        // A denial changes nothing, so the tuner stays off until a later grant arrives.
        if (b)
        {
            hasPermission = true;
            startTuner();
        }
    }

    void Start()
    {
        initUI();
        initListener();
        startTuner();
    }

    private void startTuner()
    {
        // Both Start and the permission callback call this; without permission nothing is set up,
        // and isInited keeps a second call from creating the audio pipeline twice.
        if (!hasPermission)
        {
            return;
        }
        if (!isInited)
        {
            isInited = true;
            initAudioProcess();
            tuner.startTune();
        }
    }


    private void initUI()
    {
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        Dropdown.OptionData option = new Dropdown.OptionData();
        option.text = "标准17键";
        options.Add(option);
        option = new Dropdown.OptionData();
        option.text = "标准10键";
        options.Add(option);

        dropdown.ClearOptions();
        dropdown.AddOptions(options);

        // Matches the first dropdown option, the 17-key layout, so the tuner and the UI agree
        // before any change event; the count passed equals the table length.
        tuner.setTunerRule(2, defaultRule17, 17);
    }

    private void initListener()
    {
        dropdown.onValueChanged.AddListener(onValueChanged);
        ClickListener.Get(backObj).onClickAction = onBackClick;
        ClickListener.Get(helperObj).onClickAction = onTipsClick;
    }

    private void onValueChanged(int value)
    {
        // Index 0 is the 17-key option added first in initUI, and any other index, here only 1,
        // selects the 10-key table; auto mode is switched on after every change.
        if (value == 0)
        {
            tuner.setTunerRule(2, defaultRule17, 17);
        }
        else
        {
            tuner.setTunerRule(2, defaultRule10, 10);
        }
        tuner.setAutoMode(true);
    }

    private void onBackClick()
    {
        Application.Quit();
    }

    private void onTipsClick()
    {
        NativeBridgeHelper.OpenURL("http://tuner.example/static/web/tuner.html?instrument_type=kalimba");
    }
    private void initAudio()
    {
        initAudioProcess();
    }

    private void OnDestroy()
    {
        // The tuner stops before the audio is freed. Each flag lets its step run only once. A later
        // permission grant no longer reaches this screen.
        stopAudio();
        freeAudio();
        NativeBridgeHelper.setCallback(null);
    }

    private void stopAudio()
    {
        if (!isStopped)
        {
            tuner.stopTune();
            isStopped = true;
        }
    }

    private void freeAudio()
    {
        if (!isAudioReleased)
        {
            freeAudioProcess();
            isAudioReleased = true;
        }
    }

    [SerializeField]
    private bool alone = true;
    private void initAudioProcess()
    {      
        // The serialized alone flag gates both this setup and freeAudioProcess, so the two stay
        // paired; the calls reset the session, then create, init and start the stream, then
        // configure tuning.
        if (alone)
        {
            AudioProcess.AudioProcess.resetAudioSession();
            AudioProcess.AudioProcess.create(32000, 2, 0);
            AudioProcess.AudioProcess.audioInit();
            AudioProcess.AudioProcess.start();

            AudioProcess.AudioProcess.startTune();
            AudioProcess.AudioProcess.setTuneType(0);
            AudioProcess.AudioProcess.enableTuneCal(1);

            AudioProcess.AudioProcess.debugFree(1);
        }
    }

    void freeAudioProcess()
    {       
        if (alone)
        {
            AudioProcess.AudioProcess.pause();
            AudioProcess.AudioProcess.free();
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Entries rise in order, and each one's third number lies between its fourth and fifth, e.g.
    /// C4 has 261.6 within 256 to 268. No two ranges overlap: E4 ends at 340 and F4 starts at 341.
    /// Some gaps remain, such as 269 to 287. defaultRule10 repeats the first ten entries.
    /// </summary>
    TunerRule[] defaultRule17 = {
        new TunerRule(0, "C4", 261.6f, 256, 268, 1, "1"),
        new TunerRule(1, "D4", 293.6f, 288, 298, 1, "2"),
        new TunerRule(2, "E4", 329.6f, 320, 340, 1, "3"),
        new TunerRule(3, "F4", 349.2f, 341, 360, 1, "4"),
        new TunerRule(4, "G4", 392, 361, 410, 1, "5"),
        new TunerRule(5, "A4", 440, 420, 460, 1, "6"),
        new TunerRule(6, "B4", 493.9f, 461, 510, 1, "7"),
        new TunerRule(7, "C5", 523.2f, 511, 540, 1, "1_1"),
        new TunerRule(8, "D5", 587.3f, 541, 620, 1, "2_1"),
        new TunerRule(9, "E5", 659.3f, 621, 670, 1, "3_1"),
        new TunerRule(10, "F5", 698.5f, 671, 740, 1, "4_1"),
        new TunerRule(11, "G5", 784, 741, 830, 1, "5_1"),
        new TunerRule(12, "A5", 880, 831, 930, 1, "6_1"),
        new TunerRule(13, "B5", 987.8f, 931, 1000, 1, "7_1"),
        new TunerRule(14, "C6", 1046.5f, 1001, 1100, 1, "1_2"),
        new TunerRule(15, "D6", 1174.6f, 1101, 1240, 1, "2_2"),
        new TunerRule(16, "E6", 1318.5f, 1241, 1390, 1, "3_2")
    };

    //暂时定为C大调 十键
    TunerRule[] defaultRule10 = {
        new TunerRule(0, "C4", 261.6f, 256, 268, 1, "1"),
        new TunerRule(1, "D4", 293.6f, 288, 298, 1, "2"),
        new TunerRule(2, "E4", 329.6f, 320, 340, 1, "3"),
        new TunerRule(3, "F4", 349.2f, 341, 360, 1, "4"),
        new TunerRule(4, "G4", 392, 361, 410, 1, "5"),
        new TunerRule(5, "A4", 440, 420, 460, 1, "6"),
        new TunerRule(6, "B4", 493.9f, 461, 510, 1, "7"),
        new TunerRule(7, "C5", 523.2f, 511, 540, 1, "1_1"),
        new TunerRule(8, "D5", 587.3f, 541, 620, 1, "2_1"),
        new TunerRule(9, "E5", 659.3f, 621, 670, 1, "3_1")
    };

}
