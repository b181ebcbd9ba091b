/*
 * Number selector that shows a localized infinity label in place of any value above 99, then
 * applies the same arrow and default-color updates as the base after the swap.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuOptionSelectContinue : MenuOptionSelectNumber
{
    [SerializeField] private string infinityTextKey;

    protected override void UpdateDisplay()
    {
        base.UpdateDisplay();

        // Parsing works because base.UpdateDisplay has just written Value as digits. For example,
        // 100 becomes the infinity label.
        if (int.Parse(text.text) > 99)
        {
            text.text = Localize.Instance.GetText(infinityTextKey);
        }

        if (!isLoop)
        {
            if (leftArrow != null)
            {
                leftArrow.SetActive(Value != minValue);
            }

            if (rightArrow != null)
            {
                rightArrow.SetActive(Value != maxValue);
            }
        }

        if (Value == defaultValue)
        {
            text.color = defaultColor;
        }
        else
        {
            text.color = normalColor;
        }

    }
}
