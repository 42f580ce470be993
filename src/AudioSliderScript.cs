/*
 * Connects this slider to the shared AudioManager: Start links it as the music or effects slider,
 * chosen by isBGM, and each later value change calls that channel's update method.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
/// <summary>
/// <para>Script that attached to the UI slider for volume control.</para>
/// </summary>
public class AudioSliderScript : MonoBehaviour {

    [Tooltip("Boolean to check whether to update BGM or SFX")]
    public bool isBGM;

    private void Start()
    {
        // The slider's new value is discarded here, since UpdateBGM and UpdateSFX take no
        // argument.
        GetComponent<Slider>().onValueChanged.AddListener((float a) => { ValueChangeCheck(); });

        if (isBGM)
        {
            AudioManager.instance.LinkBGMSlider();
        }
        else
        {
            AudioManager.instance.LinkSFXSlider();
        }
    }

    void ValueChangeCheck()
    {
        if (isBGM)
        {
            AudioManager.instance.UpdateBGM();
        }
        else
        {
            AudioManager.instance.UpdateSFX();
        }
    }
}
