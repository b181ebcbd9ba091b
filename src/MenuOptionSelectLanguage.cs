/*
 * Language option list that colors the entry at OptionMenu.Instance.DefaultLanguageIndex with
 * defaultLanguageColor and every other entry with normalColor. It replaces the base UpdateDisplay,
 * waits for both Localize and OptionMenu before drawing, and sets the arrows as the base does.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuOptionSelectLanguage : MenuOptionSelect
{
    [SerializeField]
    private Color defaultLanguageColor;
    [SerializeField]
    private Color normalColor;

    protected override void UpdateDisplay()
    {
        if (Localize.Instance == null)
        {
            return;
        }

        if (OptionMenu.Instance == null)
        {
            return;
        }

        text.text = Localize.Instance.GetText(values[currentIndex]);

        if (currentIndex == OptionMenu.Instance.DefaultLanguageIndex)
        {
            text.color = defaultLanguageColor;
        }
        else
        {
            text.color = normalColor;
        }

        if (!isLoop)
        {
            if (leftArrow != null)
            {
                leftArrow.SetActive(currentIndex > 0);
            }
            if (rightArrow != null)
            {
                rightArrow.SetActive(currentIndex < values.Length - 1);
            }
        }
    }

}
