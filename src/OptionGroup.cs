/*
 * Picks which entry gets selection when the group is entered: the remembered lastSelected entry,
 * else firstSelect, else no selection at all. lastSelected is assigned by other code, and
 * OnDisable forgets it unless isSaveHistory is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OptionGroup : MonoBehaviour
{
    [SerializeField] string titleTextKey;
    
    [SerializeField] private MenuOptionText firstSelect;

    [System.NonSerialized]
    public MenuOptionText lastSelected;

    [SerializeField] private bool isSaveHistory;

    /// <summary>
    /// この項目が最初に選択されたときに下位要素の先頭に選択対象を変更する
    /// </summary>
    public void SetFirstSelect()
    {
        if (lastSelected != null)
        {
            lastSelected.Select();
        }
        else if (firstSelect != null)
        {
            firstSelect.Select();
        }
        else
        {
            // With no entry to select, the current selection is cleared.
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    public string TitleTextKey
    {
        get { return titleTextKey; }
    }

    private void OnDisable()
    {
        if (!isSaveHistory)
        {
            lastSelected = null;
        }
    }
}
