/*
 * A menu entry built on Selectable that shows its Image as a highlight only while it has focus.
 * When enabled, it fills its label from a localized text key. When selected, it plays a cursor
 * sound, passes windowTextKey to OptionMenu and turns the highlight on. Keyboard or pad
 * deselection and disabling turn the highlight off, but deselection caused by the pointer is
 * ignored. The up/down neighbour entries and the two per-player controller flags are only stored
 * here and exposed for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// メニュー画面での制御とフォーカスが合った時のテキスト操作
/// </summary>
public class MenuOptionText : Selectable
{
    [SerializeField] private string textKey;
    public string TextKey { get { return textKey; } }
    [SerializeField] private string windowTextKey;
    public string WindowTextKey { get { return windowTextKey; } }

    [SerializeField] private Text optionText;

    [SerializeField] private MenuOptionText onUpText;
    public MenuOptionText OnUpText { get { return onUpText; } }
    [SerializeField] private MenuOptionText onDownText;
    public MenuOptionText OnDownText { get { return onDownText; } }

    [SerializeField] public UnityEvent onClick;

    private bool isFocus = false;

    public bool IsFocus { get { return isFocus; } }

    private bool enable1PController = true;
    public bool Enable1PController
    { get{ return enable1PController; } set{ enable1PController = value; } }
    private bool enable2PController = true;
    public bool Enable2PController
    { get { return enable2PController; } set { enable2PController = value; } }

    /// <summary>
    /// Each of these three setters writes both flags together, so calling SetEnable1PController
    /// leaves Enable1PController true and Enable2PController false.
    /// </summary>
    public void SetEnableController(){
        Enable1PController = true;
        Enable2PController = true;
    }
    public void SetEnable1PController(){
        Enable1PController = true;
        Enable2PController = false;
    }
    public void SetEnable2PController(){
        Enable1PController = false;
        Enable2PController = true;
    }

    protected override void Start()
    {
        base.Start();
        // isFocus starts false, so the highlight is normally hidden at start until the entry is
        // selected.
        GetComponent<Image>().enabled = isFocus;
    }
    protected override void OnEnable()
    {
        base.OnEnable();

        // Without a Localize instance the label keeps whatever text it already had.
        if (Localize.Instance != null)
        {
            optionText.text = Localize.Instance.GetText(TextKey);
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        // The sound plays on every selection, including selections made from code through
        // Select(), as OptionGroup does.
        SoundManager.CallSE("CURSOR");
        base.OnSelect(eventData);
        OptionMenu.Instance.SetWindowMessage(windowTextKey);
        isFocus = true;
        GetComponent<Image>().enabled = true;
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        // Pointer-driven deselection returns before base.OnDeselect, so the entry keeps isFocus
        // and its highlight on.
        if (eventData.GetType() == typeof(PointerEventData))
        {
            return;
        }

        base.OnDeselect(eventData);
        isFocus = false;
        GetComponent<Image>().enabled = false;
    }

    public void OnDisable()
    {
        base.OnDisable();
        // Clearing focus here means a re-enabled entry starts unhighlighted.
        isFocus = false;
        GetComponent<Image>().enabled = false;
    }
}
