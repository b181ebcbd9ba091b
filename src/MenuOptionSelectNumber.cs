/*
 * Integer selector between minValue and maxValue, shown as digits with optional end arrows and a
 * separate color when the value equals defaultValue. The Value setter wraps or clamps an
 * out-of-range assignment and redraws. While focused, Update steps currentValue directly on the
 * same hold-to-repeat schedule as the list selector, plays a cursor sound on real moves and
 * redraws, but raises no change callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuOptionSelectNumber : MenuOptionText
{
    private int currentValue = 1;

    [SerializeField]
    protected int maxValue = 10;

    [SerializeField]
    protected int minValue = 1;

    [SerializeField]
    protected Text text;

    [SerializeField]
    protected GameObject rightArrow;

    [SerializeField]
    protected GameObject leftArrow;

    [SerializeField]
    protected bool isLoop;

    [SerializeField]
    protected int defaultValue;

    [SerializeField]
    protected Color defaultColor;

    [SerializeField]
    protected Color normalColor;

    public int Value
    {
        get
        {
            return currentValue;
        }
        set
        {
            // With isLoop, any out-of-range value jumps to the opposite end, so with range 1..10
            // both 11 and 25 become 1. Without isLoop, the value is pinned to the nearest bound.
            currentValue = value;
            if (currentValue > maxValue)
            {
                if (isLoop)
                {
                    currentValue = minValue;
                }
                else
                {
                    currentValue = maxValue;
                }
            }
            else if (currentValue < minValue)
            {
                if (isLoop)
                {
                    currentValue = maxValue;
                }
                else
                {
                    currentValue = minValue;
                }
            }

            UpdateDisplay();
        }
    }

    protected virtual void UpdateDisplay()
    {
        // The digits come straight from Value, and MenuOptionSelectContinue parses this text right
        // after the call.
        text.text = Value.ToString();

        // Arrows are changed only when not looping, and each one hides when Value sits on its
        // bound.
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

    private float pressRightTime = 0.0f;
    private float pressLeftTime = 0.0f;
    private const float moveDelay = 0.5f;
    private const int waitFlame = 1;

    /// <summary>
    /// Frames a direction has been held while focused; releasing it resets the count to zero.
    /// </summary>
    private int pressLeftFlame;
    private int pressRightFlame;
    private const int addNumFlameSlow = 12;
    private const int addNumFlameFast = 4;

    private void Update()
    {
        if (IsFocus)
        {
            if (InputEx.isEnter(InputEx.Btn.LEFT, (int)SettingSystem.ControlMethodNum.CONTROLLER_1P)
                || InputEx.isEnter(InputEx.Btn.LEFT, (int)SettingSystem.ControlMethodNum.CONTROLLER_2P))
            {
                pressLeftFlame += 1;
            }
            else
            {
                pressLeftFlame = 0;
            }

            // Steps fall on frames 1, 25, 37 and so on up to 169 of a hold, then every 4 frames
            // from 181: 181, 185, 189 and onward.
            if (pressLeftFlame < 180)
            {
                if (((pressLeftFlame - 1) % addNumFlameSlow == 0) && (pressLeftFlame > 24 || pressLeftFlame == 1))
                {
                    // Changes the field directly, bypassing the Value setter, so the bound checks
                    // below repeat its wrap or clamp rule.
                    currentValue--;
                    if (currentValue < minValue)
                    {
                        if (isLoop)
                        {
                            currentValue = maxValue;
                            SoundManager.CallSE("CURSOR");
                        }
                        else
                        {
                            // At minValue without looping, nothing moves and no sound plays, yet
                            // the display is still redrawn.
                            currentValue = minValue;
                        }
                    }
                    else
                    {
                        SoundManager.CallSE("CURSOR");
                    }

                    UpdateDisplay();
                }
            }
            else
            {
                if ((pressLeftFlame - 1) % addNumFlameFast == 0)
                {
                    currentValue--;
                    if (currentValue < minValue)
                    {
                        if (isLoop)
                        {
                            currentValue = maxValue;
                            SoundManager.CallSE("CURSOR");
                        }
                        else
                        {
                            currentValue = minValue;
                        }
                    }
                    else
                    {
                        SoundManager.CallSE("CURSOR");
                    }

                    UpdateDisplay();
                }
            }



            // Both controllers are read without any enable flag, and right is handled after left
            // in the same frame.
            if (InputEx.isEnter(InputEx.Btn.RIGHT, (int)SettingSystem.ControlMethodNum.CONTROLLER_1P)
                || InputEx.isEnter(InputEx.Btn.RIGHT, (int)SettingSystem.ControlMethodNum.CONTROLLER_2P))
            {
                pressRightFlame += 1;
            }
            else
            {
                pressRightFlame = 0;
            }

            if (pressRightFlame < 180)
            {
                if (((pressRightFlame - 1) % addNumFlameSlow == 0) && (pressRightFlame > 24 || pressRightFlame == 1))
                {
                    currentValue++;
                    if (currentValue > maxValue)
                    {
                        if (isLoop)
                        {
                            currentValue = minValue;
                            SoundManager.CallSE("CURSOR");
                        }
                        else
                        {
                            currentValue = maxValue;
                        }
                    }
                    else
                    {
                        SoundManager.CallSE("CURSOR");
                    }

                    UpdateDisplay();
                }
            }
            else
            {
                // Past 180 held frames the interval drops to 4 frames, which is 15 steps a second
                // at 60 frames per second.
                if ((pressRightFlame - 1) % addNumFlameFast == 0)
                {
                    currentValue++;
                    if (currentValue > maxValue)
                    {
                        if (isLoop)
                        {
                            currentValue = minValue;
                            SoundManager.CallSE("CURSOR");
                        }
                        else
                        {
                            currentValue = maxValue;
                        }
                    }
                    else
                    {
                        SoundManager.CallSE("CURSOR");
                    }

                    UpdateDisplay();
                }
            }

            
        }
    }
}
