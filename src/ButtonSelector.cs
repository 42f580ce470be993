using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// <para>Script that attached to the panel (to handle main menus) that selects the button after the back button is pressed</para>
/// <para>(i.e. button 3 pressed -> open some other panel -> close panel -> selects button3)</para>
/// </summary>

public class ButtonSelector : MonoBehaviour
{
    /// <summary>
    /// <para>First button to be selected in the panel.</para>
    /// </summary>
    GameObject firstButton;
    /// <summary>
    /// <para>Last button that was selected in the panel.</para>
    /// </summary>
    GameObject lastButtonSelected;

    /// <summary>
    /// <para>When enabled, initialize first button.</para>
    /// </summary>
    void OnEnable()
    {
        // The panel's first child is the default selection, so it must be a selectable button.
        firstButton = transform.GetChild(0).gameObject;
        StartCoroutine(SelectButton());
    }

    private void Update()
    {
        KeepButtonSelected();
    }

    /// <summary>
    /// <para>Check for any keyboard input and select button if applicable.</para>
    /// </summary>
    void KeepButtonSelected()
    {
        if (Input.anyKeyDown || Input.GetAxis("Vertical") != 0 || Input.GetAxis("Horizontal") != 0)
        {
            // Reselect when focus has been lost, such as after a mouse click on empty space, or
            // when the remembered button is hidden.
            if (!EventSystem.current.currentSelectedGameObject || !lastButtonSelected.activeInHierarchy)
            {
                StartCoroutine(SelectButton());
            }
            else
            {
                lastButtonSelected = EventSystem.current.currentSelectedGameObject;
            }
        }
    }

    /// <summary>
    /// <para>Select the last selected button, or the first button if there is none.</para>
    /// </summary>
    IEnumerator SelectButton()
    {
        //clear the current selected game object
        EventSystem.current.SetSelectedGameObject(null);
        //wait until everything else is finished
        yield return null;
        //if the last button selected does not exists, return the default (the first button selected)
        if (!lastButtonSelected || !lastButtonSelected.activeInHierarchy)
        {
            EventSystem.current.SetSelectedGameObject(firstButton);
        }
        else //else go back to the last button
        {
            EventSystem.current.SetSelectedGameObject(lastButtonSelected);
        }
        //store the button to the current button being selected
        lastButtonSelected = EventSystem.current.currentSelectedGameObject;
    }
}
