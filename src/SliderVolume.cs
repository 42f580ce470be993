using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// <para>Script that handles the volume change based on the value from the UI slider.</para>
/// </summary>

public class SliderVolume : MonoBehaviour {

    [Tooltip("Slider for BGM volume")]
    public Slider volumeSlider;
    [Tooltip("Slider for SFX volume")]
    public Slider sfxSlider;
    [Tooltip("Volume of BGM")]
    public static float volume = 1;
    [Tooltip("Volume of SFX")]
    public static float sfxVolume = 1;
    [Tooltip("Button hover sound")]
    public AudioClip sfx;

    private void Update()
    {
        // The static values outlive scene loads, so the sliders in the next scene start at the
        // same volume in Awake.
        volume = volumeSlider.value;
        sfxVolume = sfxSlider.value;
    }

    private void Awake()
    {
        volumeSlider.value = volume;
        sfxSlider.value = sfxVolume;
    }
}
