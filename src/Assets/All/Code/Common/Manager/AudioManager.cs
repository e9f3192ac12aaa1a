/*
 * Plays the game's background music and sound effects, and keeps the on/off choices for music,
 * effects and vibration in ObscuredPrefs. Clips are looked up by enum from inspector arrays.
 * Effects go to the first idle source in the sfx_source pool, so a new effect is dropped when
 * every source is busy. On Awake the saved choices are applied through onOffSoundVibe, which sets
 * volumes to 0 or 1 and saves, and then the menu track starts. When IsUsedLocalUI is set, Update
 * copies the slider values into the sources each frame and tints the mute buttons white or red,
 * and the toggle buttons read those colours as their state.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum AudioBGMType
{
    MENU,
    BGM01,
    BGM02,
    BOSSBGM,
    LEVELBGM,
}
public enum AudioSFXType
{
    UI_OPEN,
    UI_CLOSE,
    UI_BUTTONCLICK,
    CHARACTER_POINTCOLLECT,
    CHARACTER_ATTACK,
    CHARACTER_GUARD,
    CHARACTER_GETDAMAGE,
    CHARACTER_DEAD,
    CHARACTER_FOOTSTEP,
    CHARACTER_JUMP,
    CHARACTER_MAGICSKILL,
    BOSSMONSTER,
    BOSSMONSTER_ATTACK,
    BOSSMONSTER_GETDAMAGE,
    MONSTER_ATTACK,
    MONSTER_GETDAMAGE,
    MONSTER_DEAD,
    UNLOCK_STAGE,
}

public enum TogType
{
    BGM,
    SFX,
    VIBE,
}

public class AudioManager : Singleton<AudioManager>
{

    /// <summary>
    /// These keys hold the three saved switches; the Toggle properties read them with a default of
    /// true, so with nothing saved everything starts on.
    /// </summary>
    private readonly string PrefKey_BGM = "PrefKeyBGM";
    private readonly string PrefKey_SFX = "PrefKeySFX";
    private readonly string PrefKey_VIB = "PrefKeyVIB";



    /// <summary>
    /// PlaySFX fills this from sfxInfoArray on its first call, not at startup.
    /// </summary>
    private Dictionary<AudioSFXType, AudioClip> audioSFXDict = new Dictionary<AudioSFXType, AudioClip>();
    private bool initializedSFX;

    public AudioSource bgm_source;
    public AudioSource[] sfx_source;


    [System.Serializable]
    public class SFXInfo
    {
        public AudioSFXType sfxType;
        public AudioClip sfxClip;
    }
    [System.Serializable]
    public class BGMInfo
    {
        public AudioBGMType bgmType;
        public AudioClip bgmClip;
    }

    [Header("~Insert Audio Clip Here~")]
    [SerializeField] private SFXInfo[] sfxInfoArray;
    [SerializeField] private BGMInfo[] bgmInfoArray;


    [Space(10)]
    public Slider bgmVolume;
    public Slider sfxVolume;

    private GameObject bgmVolumeSlider;
    private GameObject sfxVolumeSlider;

    public Image bgmButtonImg;
    public Image sfxButtonImg;

    public Text bgmVolumeTxt;
    public Text sfxVolumeTxt;


    public GameObject audioSettingButton;
    public GameObject audioSettingPanel;


    public float fadeSpeed;

    /// <summary>
    /// Awake and Update touch the sliders, buttons, texts and panel only when this is set, so those
    /// references must be assigned whenever it is on.
    /// </summary>
    [SerializeField] private bool IsUsedLocalUI;

    public override void Awake()
    {
        base.Awake();

        if (IsUsedLocalUI)
        {
            bgmVolumeSlider = bgmVolume.gameObject;
            sfxVolumeSlider = sfxVolume.gameObject;
            audioSettingPanel.SetActive(false);
        }

        // Each saved value goes back through onOffSoundVibe, which writes and saves it again, so
        // both volumes start at exactly 0 or 1.
        onOffSoundVibe(TogType.BGM, ToggleBGM);
        onOffSoundVibe(TogType.SFX, ToggleSFX);
        onOffSoundVibe(TogType.VIBE, ToggleVIB);

        PlayBGM(AudioBGMType.MENU);
    }

    public void OnLevelWasLoaded(int level)
    {
    }


    private void Update()
    {
        if (IsUsedLocalUI)
        {
            if (bgmVolumeSlider.activeInHierarchy)
            {
                if (bgmVolume.value > 0)
                {
                    bgmButtonImg.color = Color.white;
                }
                if (bgmVolume.value == 0)
                {
                    bgmButtonImg.color = Color.red;
                }

                // While the slider is visible, this overwrites every frame any volume set
                // elsewhere, including the 0/1 from onOffSoundVibe and the fade in BossHere.
                Singleton<AudioManager>.Instance.bgm_source.volume = bgmVolume.value;
                // The label shows a truncated percentage: a slider value of 0.456 gives 45.6,
                // which is shown as "45".
                float volume = bgmVolume.value * 100;
                bgmVolumeTxt.text = ((int)volume).ToString();
            }

            if (sfxVolumeSlider.activeInHierarchy)
            {
                if (sfxVolume.value > 0)
                {
                    sfxButtonImg.color = Color.white;
                }
                if (sfxVolume.value == 0)
                {
                    sfxButtonImg.color = Color.red;
                }

                foreach (AudioSource item in sfx_source) item.volume = sfxVolume.value;
                float volume = sfxVolume.value * 100;
                sfxVolumeTxt.text = ((int)volume).ToString();
            }
        }
    }

    public void bgmOnOffToggle()
    {
        // The button colour is the only state here; a colour other than pure white or pure red
        // leaves the volume unchanged.
        if (bgmButtonImg.color == Color.white)
        {
            bgmVolume.value = 0;
            bgmButtonImg.color = Color.red;
        }
        else if (bgmButtonImg.color == Color.red)
        {
            bgmVolume.value = 1;
            bgmButtonImg.color = Color.white;
        }
    }

    public void sfxOnOffToggle()
    {
        if (sfxButtonImg.color == Color.white)
        {
            sfxVolume.value = 0;
            sfxButtonImg.color = Color.red;
        }
        else if (sfxButtonImg.color == Color.red)
        {
            sfxVolume.value = 1;
            sfxButtonImg.color = Color.white;
        }
    }

    public void displayAudioSetting()
    {
        audioSettingButton.SetActive(false);
        audioSettingPanel.SetActive(true);
    }

    public void closeAudioSetting()
    {
        audioSettingPanel.SetActive(false);
        audioSettingButton.SetActive(true);
    }

    public void PlaySfx(AudioClip _sfx)
    {
        if (_sfx != null)
        {
            for (int i = 0; i < sfx_source.Length; i++)
            {
                if (!sfx_source[i].isPlaying)
                {
                    // Pitch is reset because RandomizeSfx leaves its random pitch on whichever
                    // source it used.
                    sfx_source[i].pitch = 1f;
                    sfx_source[i].clip = _sfx;
                    sfx_source[i].Play();
                    break;
                }
            }
        }
    }

    public void PlayBGM(AudioBGMType _bgmType)
    {
        for (int i = 0; i < bgmInfoArray.Length; i++)
        {
            if (bgmInfoArray[i].bgmType == _bgmType)
            {
                // Only a different clip restarts the track. Asking for the current track keeps it
                // playing and only resumes it if it has stopped. A type with no entry in
                // bgmInfoArray does nothing.
                if (bgm_source.clip != bgmInfoArray[i].bgmClip)
                {
                    bgm_source.clip = bgmInfoArray[i].bgmClip;
                    bgm_source.Play();
                }
                if (!bgm_source.isPlaying)
                {
                    bgm_source.Play();
                }
                break;
            }
        }
    }

    public void PlaySFX(AudioSFXType _sfxType)
    {
        if (!initializedSFX)
        {
            InitializeSFX();
            initializedSFX = true;
        }

        // A type with no clip in sfxInfoArray is ignored without error.
        if (audioSFXDict.ContainsKey(_sfxType))
        {
            for (int i = 0; i < sfx_source.Length; i++)
            {
                if (!sfx_source[i].isPlaying)
                {
                    sfx_source[i].pitch = 1f;
                    sfx_source[i].clip = audioSFXDict[_sfxType];
                    sfx_source[i].Play();
                    break;
                }
            }
        }
    }

    private void InitializeSFX()
    {
        for (int i = 0; i < sfxInfoArray.Length; i++)
        {
            // Dictionary.Add throws on a repeated key, so each sfxType may appear only once in
            // sfxInfoArray.
            audioSFXDict.Add(sfxInfoArray[i].sfxType, sfxInfoArray[i].sfxClip);
        }
    }

    #region SFX with Pitch Randomization

    [Space(10)]
    public float lowPitchRange = .95f;
    public float highPitchRange = 1.05f;

    public void RandomizeSfx(params AudioClip[] clips)
    {
        // The int overload excludes its upper bound, so the index is valid for any non-empty
        // clips. The float overload gives a pitch between 0.95 and 1.05 by default.
        int randomIndex = Random.Range(0, clips.Length);
        float randomPitch = Random.Range(lowPitchRange, highPitchRange);

        for (int i = 0; i < sfx_source.Length; i++)
        {
            if (!sfx_source[i].isPlaying)
            {
                sfx_source[i].pitch = randomPitch;
                sfx_source[i].clip = clips[randomIndex];
                sfx_source[i].Play();
                break;
            }
        }
    }

    int clipIndex = -1;

    public void ToggleSfx(params AudioClip[] _clips)
    {
        // With three clips, successive calls play clips 0, 1, 2, 0, 1, 2. The value -1 only marks
        // the very first call. Pitch is not reset here, so the source keeps whatever pitch it last
        // had.
        if (clipIndex == -1)
        {
            clipIndex = 0;
        }
        else if (clipIndex == 0)
        {
            clipIndex += 1;
            lastClipIndex = clipIndex;
        }
        else if (lastClipIndex == clipIndex)
        {
            clipIndex += 1;
            if (clipIndex == _clips.Length)
                clipIndex = 0;
            lastClipIndex = clipIndex;
        }

        for (int i = 0; i < sfx_source.Length; i++)
        {
            if (!sfx_source[i].isPlaying)
            {
                sfx_source[i].clip = _clips[clipIndex];
                sfx_source[i].Play();
                break;
            }
        }
    }
    #endregion
    /// <summary>
    /// This holds the index ToggleSfx last advanced to; its third branch compares it with
    /// clipIndex.
    /// </summary>
    int lastClipIndex;


    public bool ToggleBGM
    {
        get
        {
            return ObscuredPrefs.GetBool(PrefKey_BGM, true);
        }
        set
        {
            ObscuredPrefs.SetBool(PrefKey_BGM, value);
        }
    }

    public bool ToggleSFX
    {
        get
        {
            return ObscuredPrefs.GetBool(PrefKey_SFX, true);
        }
        set
        {
            ObscuredPrefs.SetBool(PrefKey_SFX, value);
        }
    }

    public bool ToggleVIB
    {
        get
        {
            return ObscuredPrefs.GetBool(PrefKey_VIB, true);
        }
        set
        {
            ObscuredPrefs.SetBool(PrefKey_VIB, value);
        }
    }

    public IEnumerator BossHere()
    {
        // Each frame removes startVolume × deltaTime × fadeSpeed, so the fade-out and the fade-in
        // each take about 1 / fadeSpeed seconds, for example 0.5 s at a fadeSpeed of 2. If the
        // volume is already 0, both loops are skipped and only the track changes.
        float startVolume = bgm_source.volume;
        while (bgm_source.volume > 0)
        {
            bgm_source.volume -= startVolume * Time.deltaTime * fadeSpeed;
            yield return null;
        }
        PlayBGM(AudioBGMType.BOSSBGM);
        while (bgm_source.volume < startVolume)
        {
            bgm_source.volume += startVolume * Time.deltaTime * fadeSpeed;
            yield return null;
        }
    }

    /// <summary>
    /// This applies the switch to the live sources and stores it. VIBE only stores the flag, which
    /// Vibe checks before vibrating.
    /// </summary>
    public void onOffSoundVibe(TogType type, bool isOn)
    {
        switch (type)
        {
            case TogType.BGM:
                if (!isOn)
                {
                    bgm_source.volume = 0;
                    ToggleBGM = false;
                }
                else
                {
                    bgm_source.volume = 1;
                    ToggleBGM = true;
                }
                break;

            case TogType.SFX:
                if (!isOn)
                {
                    foreach (AudioSource item in Singleton<AudioManager>.Instance.sfx_source)
                    {
                        item.volume = 0;
                    }
                    ToggleSFX = false;
                }
                else
                {
                    foreach (AudioSource item in Singleton<AudioManager>.Instance.sfx_source)
                    {
                        item.volume = 1;
                    }
                    ToggleSFX = true;
                }

                break;
            case TogType.VIBE:
                if (!isOn)
                {
                    ToggleVIB = false;
                }
                else
                {
                    ToggleVIB = true;
                }
                break;
            default:
                break;
        }
        // Saving runs for every type, so each call writes the prefs out immediately.
        ObscuredPrefs.Save();
    }
    public void Vibe()
    {
        if (ToggleVIB)
            Handheld.Vibrate();
    }
}
