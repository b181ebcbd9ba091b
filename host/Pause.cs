using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The stage UI's pause button and the pause screen it opens (PauseManager): the top menu (Resume,
/// Configuration, Back to title, with the Yes / No confirmation beside them) and the configuration
/// window (speed and rotate sliders, Back). The buttons' clicks switch the windows as the scene
/// wires them; Yes calls ResetGame.
/// </summary>
public static class Pause
{
	/// <summary>Builds both under mainGameUI and returns the pause button.</summary>
	public static GameObject Build(GameObject mainGameUI)
	{
		Button open = Ui<Button>("PauseButton", mainGameUI);
		Add<Image>(open.gameObject).tag = TouchPad.JoyBreak;
		open.transform.localPosition = new Vector3(1860f, 1020f, 0f);

		PauseManager pause = Ui<PauseManager>("PauseMenu", mainGameUI, false);
		GameObject top = Obj("Pause", pause.gameObject);
		GameObject items = Obj("Pause", Obj("Base", Obj("Window", top)));
		GameObject config = Obj("Config", pause.gameObject, false);
		GameObject option = Obj("Option", Obj("Base", Obj("MenuWindow", Obj("TopMenu", config))));
		foreach (string item in new[] { "Speedfactor", "Rotatefactor" })
		{
			Slider slider = Ui<Slider>("Slider", Obj(item, option));
			slider.value = 0.5f;
			SliderEX ex = Add<SliderEX>(slider.gameObject);
			ex.updateImg = new[] { Label("Label", slider.gameObject, item) };
			ex.EnterColor = Color.yellow;
		}
		Button resume = Item(items, "ButtonResume", "Resume"), configuration = Item(items, "ButtonConfigration", "Configuration");
		Button title = Item(items, "ButtonBackToTitle", "Back to title"), back = Item(option, "Back", "Back");
		Button yes = Item(items, "ButtonYes", "Yes", false), no = Item(items, "ButtonNo", "No", false);
		GameObject[] menu = { resume.gameObject, configuration.gameObject, title.gameObject }, confirm = { yes.gameObject, no.gameObject };

		open.onClick.AddPersistentListener(() => pause.gameObject.SetActive(true));
		resume.onClick.AddPersistentListener(() => pause.gameObject.SetActive(false));
		configuration.onClick.AddPersistentListener(() => { top.SetActive(false); config.SetActive(true); });
		back.onClick.AddPersistentListener(() => { config.SetActive(false); top.SetActive(true); });
		title.onClick.AddPersistentListener(() => Show(confirm, menu));
		no.onClick.AddPersistentListener(() => Show(menu, confirm));
		yes.onClick.AddPersistentListener(pause.ResetGame);
		return open.gameObject;
	}

	static Button Item(GameObject parent, string name, string label, bool active = true)
	{
		Button button = Ui<Button>(name, parent, active);
		Label("Label", button.gameObject, label);
		return button;
	}

	static void Show(GameObject[] shown, GameObject[] hidden)
	{
		foreach (GameObject go in hidden) go.SetActive(false);
		foreach (GameObject go in shown) go.SetActive(true);
	}
}
