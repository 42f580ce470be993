/*
 * Gives a UI element click, hover and drag sounds through AudioManager, and can switch the
 * background music when the element is submitted. Mouse clicks and pointer enter are routed into
 * the submit and select handlers, so mouse input and keyboard or controller input share one path.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSoundScript : EventTrigger
{
    [Tooltip("Music to be loaded, if not changed music will not change")]
    public MusicToLoad musicToLoad = MusicToLoad.CURRENT;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        AudioManager.instance.PlayDragged();
    }

    public override void OnSelect(BaseEventData eventData)
    {
        AudioManager.instance.PlayButtonHover();
    }

    public override void OnSubmit(BaseEventData eventData)
    {
        AudioManager.instance.PlayButtonClicked();
        ChangeMusic(musicToLoad);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        OnSubmit(eventData);
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        OnSelect(eventData);
    }

    void Start()
    {
        // Overwrites the static AudioManager reference with the component on the object named
        // "AudioManager".
        AudioManager.instance = GameObject.Find("AudioManager").GetComponent<AudioManager>();
    }

    private void ChangeMusic(MusicToLoad musicToLoad = MusicToLoad.CURRENT)
    {
        AudioManager.instance.ChangeBGM(musicToLoad);
    }
}
