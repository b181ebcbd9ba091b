using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hint line under the title menu: message i is the localized text of messageKeys[i].
/// </summary>
public class TitleMenuUnderText : MonoBehaviour
{
	[SerializeField]
	private Text text;
	[SerializeField]
	private string[] messageKeys = { "title_help_0", "title_help_1" };

	/// <summary>
	/// An id without a message leaves the text as it is.
	/// </summary>
	public void SetMessage(int id)
	{
		if (text == null)
		{
			text = GetComponent<Text>();
		}
		if (text == null || id < 0 || id >= messageKeys.Length)
		{
			return;
		}
		text.text = Localize.Instance.GetText(messageKeys[id]);
	}
}
