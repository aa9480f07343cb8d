/*
 * Disables only the chosen button and enables the rest, so an out-of-range index leaves every
 * button enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonGroup : MonoBehaviour
{
    public Button[]    Buttons;

    public void SelectButton(int button)
    {
        for (int b = 0; b < Buttons.Length; b++)
        {
            Buttons[b].interactable = b != button;
        }
    }
}
