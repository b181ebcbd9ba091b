/*
 * Option list for a key binding that colors its text with defaultColor when the current index
 * equals the configured default key, and with normalColor otherwise. It replaces the base
 * UpdateDisplay entirely and draws nothing until both Localize and OptionMenu instances exist.
 * Arrows follow the same end-of-list rule as the base.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuOptionSelectKeyConfig : MenuOptionSelect
{
    [SerializeField]
    private OptionSetting.KeyConfig defaultKey;
    [SerializeField]
    private Color defaultColor;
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

        if (currentIndex == (int)defaultKey)
        {
            text.color = defaultColor;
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
