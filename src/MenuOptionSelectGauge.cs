/*
 * Integer setting drawn as a Slider and held within minValue..maxValue. Every assignment to Value
 * clamps the value, moves the slider and calls onChange. While focused, repeated left or right
 * input from either controller steps the value by one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MenuOptionSelectGauge : MenuOptionText
{
    [SerializeField]
    private Slider gauge;
    private int currentValue = 1;

    [SerializeField]
    private int maxValue = 20;

    [SerializeField]
    private int minValue = 1;

    public int Value
    {
        get
        {
            return currentValue;
        }
        set
        {
            currentValue = value;
            // Clamps rather than wraps. With minValue 1, setting 0 stores 1, and onChange still
            // fires with 1.
            if (currentValue > maxValue)
            {
                currentValue = maxValue;
            }
            else if (currentValue < minValue)
            {
                currentValue = minValue;
            }

            UpdateDisplay();

            if (onChange != null)
            {
                onChange(Value);
            }
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    public UnityAction<int> onChange;

    private void UpdateDisplay()
    {
        gauge.value = Value;
    }

    private void Update()
    {
        if (IsFocus)
        {
            // Left wins when both directions repeat in the same frame, because right is checked
            // only in the else branch.
            if (InputEx.isRepeat(InputEx.Btn.LEFT, (int)SettingSystem.ControlMethodNum.CONTROLLER_1P)
                || InputEx.isRepeat(InputEx.Btn.LEFT, (int)SettingSystem.ControlMethodNum.CONTROLLER_2P))
            {
                Value--;
            }
            else if (InputEx.isRepeat(InputEx.Btn.RIGHT, (int)SettingSystem.ControlMethodNum.CONTROLLER_1P)
                || InputEx.isRepeat(InputEx.Btn.RIGHT, (int)SettingSystem.ControlMethodNum.CONTROLLER_2P))
            {
                Value++;
            }

        }
    }
}
