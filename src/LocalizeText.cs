/*
 * On every enable, replaces the Text content with the localized string for key, and changes
 * nothing while no localizer or language is set.
 */
using UnityEngine;

/// <summary>
/// LocalizeText
/// </summary>
[RequireComponent(typeof(UnityEngine.UI.Text))]
public class LocalizeText : MonoBehaviour {

	[SerializeField]
    private string key;
    private UnityEngine.UI.Text text;

    private void OnEnable()
    {
        if (text == null)
        {
            text = GetComponent<UnityEngine.UI.Text>();
        }

        if (Localize.Instance != null && !string.IsNullOrEmpty(Localize.Instance.Language))
        {
            text.text = Localize.Instance.GetText(key);
        }
    }
}
