/*
 * Keeps one audio object alive across scene loads. It owns four audio sources found by object
 * name: one for music and three for effects. Awake keeps the first instance and destroys later
 * copies, then looks up the sources. Start loads saved volumes from PlayerPrefs, or writes
 * defaults of 1.0 on first run. Menu sliders are linked afterwards to show the current volumes,
 * and slider changes are written back to the sources and to PlayerPrefs. Gameplay and UI scripts
 * call the Play methods through the static instance, and each plays one clip as a one-shot on a
 * chosen source.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; ButtonSoundScript also assigns it from the scene object named
    /// "AudioManager".
    /// </summary>
    public static AudioManager instance = null;
    public static AudioManager Instance { get { return instance; } }

    [Header("Slider References")]
    [Tooltip("BGM Sound")]
    public Slider BGMSlider;
    [Tooltip("SFX Sound")]
    public Slider SFXSlider;
    private AudioSource BGMSource;
    private AudioSource SFXSource;
    private AudioSource CFXSource;
    private AudioSource RFXSource;

    [Header("Audio Clip References")]
    [Tooltip("Game music")]
    public AudioClip gameMusic;
    [Tooltip("Menu music")]
    public AudioClip menuMusic;
    [Tooltip("Button clicked")]
    public AudioClip buttonClicked;
    [Tooltip("Button hover")]
    public AudioClip buttonHover;
    [Tooltip("scrolling")]
    public AudioClip scrollDrag;
    [Tooltip("Pressure plate activate")]
    public AudioClip pressurePlatePressed;
    [Tooltip("Door opening")]
    public AudioClip doorOpen;
    [Tooltip("Door closing")]
    public AudioClip doorClose;
    [Tooltip("Time rewinding")]
    public AudioClip rewindTime;
    [Tooltip("Key obtained")]
    public AudioClip takeKey;
    [Tooltip("Box entering hole")]
    public AudioClip boxIntoHole;
    [Tooltip("Pushing box")]
    public AudioClip moveBox;
    [Tooltip("Player movement")]
    public AudioClip playerMove;
    [Tooltip("End level")]
    public AudioClip endLevel;

    public void LinkBGMSlider()
    {
        // Needs Awake to have run first, because the slider is set from BGMSource's current
        // volume; the slider is found by object name on each call, so a newly loaded menu can be
        // linked.
        BGMSlider = GameObject.Find("BGMSlider").GetComponent<Slider>();
        if(BGMSlider)
        {
            BGMSlider.value = BGMSource.volume;
        }
    }

    public void LinkSFXSlider()
    {
        SFXSlider = GameObject.Find("SFXSlider").GetComponent<Slider>();
        if (SFXSlider)
        {
            SFXSlider.value = SFXSource.volume;
        }
    }

    public void ChangeBGM(MusicToLoad bgmToLoad = MusicToLoad.CURRENT)
    {
        // CURRENT returns before Stop, so the track that is playing continues without
        // interruption.
        if (bgmToLoad == MusicToLoad.CURRENT) return;

        BGMSource.Stop();

        switch (bgmToLoad)
        {
            // Any value not listed falls through to NONE and clears the clip.
            default:
            case MusicToLoad.NONE:
                BGMSource.GetComponent<AudioSource>().clip = null;
                break;
            case MusicToLoad.MENUMUSIC:
                BGMSource.GetComponent<AudioSource>().clip = menuMusic;
                break;
            case MusicToLoad.GAMEMUSIC:
                BGMSource.GetComponent<AudioSource>().clip = gameMusic;
                break;
        }
        BGMSource.Play();
    }

    public void UpdateBGM()
    {
        BGMSource.volume = BGMSlider.value;
        // Saved under the same key Start reads, so the level survives restarts.
        PlayerPrefs.SetFloat("BGM", BGMSource.volume);
    }

    public void UpdateSFX()
    {
        // One slider value drives both the SFX and CFX sources.
        CFXSource.volume = SFXSource.volume = SFXSlider.value;
        PlayerPrefs.SetFloat("SFX", SFXSource.volume);
    }

    public void PlayButtonClicked()
    {
        SFXSource.PlayOneShot(buttonClicked);
    }

    public void PlayButtonHover()
    {
        SFXSource.PlayOneShot(buttonHover);
    }

    public void PlayDragged()
    {
        SFXSource.PlayOneShot(scrollDrag);
    }

    public void PlayPressurePlatePressed()
    {
        SFXSource.PlayOneShot(pressurePlatePressed);
    }

    public void PlayDoorOpen()
    {
        SFXSource.PlayOneShot(doorOpen);
    }

    public void PlayDoorClose()
    {
        SFXSource.PlayOneShot(doorClose);
    }

    public void PlayTimeRewind()
    {
        // Skipped while the rewind source is already playing, so rewinds in quick succession don't
        // stack copies of the clip.
        if (!RFXSource.isPlaying)
        {
            RFXSource.PlayOneShot(rewindTime);
        }
    }

    public void PlayTakeKey()
    {
        SFXSource.PlayOneShot(takeKey);
    }

    public void PlayPushBoxInHole()
    {
        // The volume scale multiplies the source volume: with the effects volume at 0.8 this plays
        // at 0.6.
        CFXSource.PlayOneShot(boxIntoHole, 0.75f);
    }

    // Game time of the last push sound; the crates of one step all move in the same frame.
    float pushSoundTime = -1f;

    public void PlayPushBox()
    {
        // Exact float comparison works because Time.time keeps one value for the whole frame, so a
        // chain of three crates pushed in one step plays a single sound.
        if (pushSoundTime != Time.time)
        {
            pushSoundTime = Time.time;
            CFXSource.PlayOneShot(moveBox, 0.5f);
        }
    }

    public void PlayPlayerMove()
    {
        // Plays at a quarter of the source volume, e.g. 0.2 when the effects volume is 0.8.
        SFXSource.PlayOneShot(playerMove, 0.25f);
    }
    
    public void PlayEndLevel()
    {
        CFXSource.PlayOneShot(endLevel);
    }

    void Awake()
    {
        // A scene that contains its own copy loses that copy here, so the object carried over from
        // an earlier scene remains the only one.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        // Sources are looked up by object name, and Start relies on them because Awake runs before
        // it.
        BGMSource = GameObject.Find("BGM").GetComponent<AudioSource>();
        SFXSource = GameObject.Find("SFX").GetComponent<AudioSource>();
        CFXSource = GameObject.Find("CFX").GetComponent<AudioSource>();
        RFXSource = GameObject.Find("RFX").GetComponent<AudioSource>();
    }

    void Start()
    {
        if (BGMSource)
        {
            // On first run there is no key, so full volume is used and saved.
            if (PlayerPrefs.HasKey("BGM"))
            {
                BGMSource.volume = PlayerPrefs.GetFloat("BGM");
            }
            else
            {
                BGMSource.volume = 1.0f;
                PlayerPrefs.SetFloat("BGM", BGMSource.volume);
            }
        }

        if (SFXSource)
        {
            if (PlayerPrefs.HasKey("SFX"))
            {
                // The stored effects volume is applied to both the SFX and CFX sources.
                SFXSource.volume = CFXSource.volume = PlayerPrefs.GetFloat("SFX");
            }
            else
            {
                RFXSource.volume = SFXSource.volume = CFXSource.volume = 1.0f;
                PlayerPrefs.SetFloat("SFX", SFXSource.volume);
            }
        }
    }

}
