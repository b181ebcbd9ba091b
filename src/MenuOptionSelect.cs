/*
 * Presents one choice from a list of localization keys, showing the localized text for the current
 * index and optional arrows that hide at the list ends when not looping. Index and Value set the
 * choice from code and refresh the display. While focused, left and right input step the index on
 * a hold-to-repeat schedule, play a cursor sound on a real move, and then call onChange. Derived
 * classes override UpdateDisplay to add coloring.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MenuOptionSelect : MenuOptionText
{
    /// <summary>
    /// Index into values. The Index setter stores it without range checks, so callers must keep it
    /// within 0..values.Length-1.
    /// </summary>
    protected int currentIndex;
    [SerializeField]
    protected string[] values = { "disable", "enable" };
    [SerializeField]
    protected Text text;

    [SerializeField]
    protected GameObject leftArrow;

    [SerializeField]
    protected GameObject rightArrow;

    [SerializeField]
    protected bool isLoop;

    [SerializeField]
    public UnityAction<int> onChange;

    public int Index
    {
        get
        {
            return currentIndex;
        }
        set
        {
            currentIndex = value;
            UpdateDisplay();
        }
    }
    public string Value
    {
        get
        {
            return values[currentIndex];
        }
        set
        {
            // The string must be one of the entries in values to yield a usable index.
            currentIndex = System.Array.IndexOf(values, value);
            UpdateDisplay();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        UpdateDisplay();
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        UpdateDisplay();
    }



    protected virtual void UpdateDisplay()
    {
        // Nothing is drawn until Localize exists; Awake, OnEnable and every later change call this
        // again.
        if (Localize.Instance == null)
        {
            return;
        }
        text.text = Localize.Instance.GetText(values[currentIndex]);

        // With looping the arrows are left as they are, since stepping past an end wraps instead
        // of stopping.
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

    /// <summary>
    /// Count the consecutive frames a direction has been held while focused; releasing it resets
    /// the count to zero.
    /// </summary>
    private int pressLeftFlame;
    private int pressRightFlame;
    /// <summary>
    /// Repeat intervals in frames: one step every 12 frames in the slow phase, and every 4 frames
    /// once a hold reaches 180 frames.
    /// </summary>
    private const int addNumFlameSlow = 12;
    private const int addNumFlameFast = 4;

    protected void Update()
    {
        if (IsFocus)
        {
            // A controller counts only when its enable flag from the base class is set, and
            // holding on either one keeps the counter rising.
            if ((Enable1PController && InputEx.isEnter(InputEx.Btn.LEFT, (int)SettingSystem.ControlMethodNum.CONTROLLER_1P))
                || (Enable2PController && InputEx.isEnter(InputEx.Btn.LEFT, (int)SettingSystem.ControlMethodNum.CONTROLLER_2P)))
            {
                pressLeftFlame += 1;
            }
            else
            {
                pressLeftFlame = 0;
            }

            // Hold schedule: one step on frame 1, none until frame 25, then steps at 37, 49 and so
            // on up to 169. From 180 onward, steps fall on frames 181, 185, 189 and so on.
            if (pressLeftFlame < 180)
            {
                if (((pressLeftFlame - 1) % addNumFlameSlow == 0) && (pressLeftFlame > 24 || pressLeftFlame == 1))
                {
                    currentIndex--;
                    if (currentIndex < 0)
                    {
                        // At the first entry without looping, the index is clamped and no sound
                        // plays, but UpdateDisplay and onChange still run with the unchanged
                        // index.
                        if (isLoop)
                        {
                            currentIndex = values.Length - 1;
                            SoundManager.CallSE("CURSOR");
                        }
                        else
                        {
                            currentIndex = 0;
                        }
                    }
                    else
                    {
                        SoundManager.CallSE("CURSOR");
                    }

                    UpdateDisplay();
                    if (onChange != null)
                    {
                        onChange(Index);
                    }
                }
            }
            else
            {
                if ((pressLeftFlame - 1) % addNumFlameFast == 0)
                {
                    currentIndex--;
                    if (currentIndex < 0)
                    {
                        if (isLoop)
                        {
                            currentIndex = values.Length - 1;
                            SoundManager.CallSE("CURSOR");
                        }
                        else
                        {
                            currentIndex = 0;
                        }
                    }
                    else
                    {
                        SoundManager.CallSE("CURSOR");
                    }

                    UpdateDisplay();
                    if (onChange != null)
                    {
                        onChange(Index);
                    }
                }
            }



            // Right is checked independently of left, so holding both in one frame can step down
            // and then back up.
            if ((Enable1PController && InputEx.isEnter(InputEx.Btn.RIGHT, (int)SettingSystem.ControlMethodNum.CONTROLLER_1P))
                || (Enable2PController && InputEx.isEnter(InputEx.Btn.RIGHT, (int)SettingSystem.ControlMethodNum.CONTROLLER_2P)))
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
                    currentIndex++;
                    if (currentIndex >= values.Length)
                    {
                        if (isLoop)
                        {
                            currentIndex = 0;
                            SoundManager.CallSE("CURSOR");
                        }
                        else
                        {
                            currentIndex = values.Length - 1;
                        }
                    }
                    else
                    {
                        SoundManager.CallSE("CURSOR");
                    }

                    UpdateDisplay();
                    if (onChange != null)
                    {
                        onChange(Index);
                    }
                }
            }
            else
            {
                if ((pressRightFlame - 1) % addNumFlameFast == 0)
                {
                    currentIndex++;
                    if (currentIndex >= values.Length)
                    {
                        if (isLoop)
                        {
                            currentIndex = 0;
                            SoundManager.CallSE("CURSOR");
                        }
                        else
                        {
                            currentIndex = values.Length - 1;
                        }
                    }
                    else
                    {
                        SoundManager.CallSE("CURSOR");
                    }

                    UpdateDisplay();
                    if (onChange != null)
                    {
                        onChange(Index);
                    }
                }
            }
        }
    }
}
