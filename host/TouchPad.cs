using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The virtual pad (ScreenManager's virtualPadObj, shown and hidden by the stage): a screen-space
/// canvas with its UI camera, JoystickSelection with the move stick (MobileJoystick, reading raw
/// touches that are not over a "JoyBreak" graphic) and the turn knob (MobileJoystickKnob, a pointer
/// target at the bottom right whose ends are the two Bezier points), and the other types' objects.
/// </summary>
public static class TouchPad
{
	public const string JoyBreak = "JoyBreak";

	public static GameObject Build(GameObject canvas)
	{
		GameObject pad = Obj("VirtualPad", canvas);
		pad.SetActive(false);
		Camera camera = Add<Camera>(Obj("UICamera", pad));
		camera.orthographic = true;
		camera.orthographicSize = 540f;
		Add<Canvas>(pad).worldCamera = camera;
		Add<CanvasScaler>(pad).referenceResolution = new Vector2(1920f, 1080f);

		MobileJoystick stick = Ui<MobileJoystick>("JoystickA", pad);
		Set(stick, "transStickBase", (RectTransform)Ui<Image>("StickBase", stick.gameObject).transform,
			"transStick", (RectTransform)Ui<Image>("Stick", stick.gameObject).transform);
		stick.joyBreakTag = JoyBreak;

		MobileJoystickKnob knob = Ui<MobileJoystickKnob>("TurnA", pad, false);
		Image area = Add<Image>(knob.gameObject);
		area.tag = JoyBreak;
		area.rectTransform.sizeDelta = new Vector2(400f, 120f);
		knob.transform.localPosition = new Vector3(1600f, 150f, 0f);
		Set(knob, "transKnob", (RectTransform)Ui<Image>("Knob", knob.gameObject).transform, "keyName", "Turn",
			"minPoint", Point(pad, "TurnMin", 1400f), "maxPoint", Point(pad, "TurnMax", 1800f));

		Set(Add<JoystickSelection>(pad), "joyStickTypeA", stick.gameObject, "joyStickTypeB", Obj("JoystickB", pad, false),
			"joyStickTypeZ", Obj("JoystickZ", pad, false), "uiTurnTypeA", knob.gameObject, "uiTurnTypeB", Obj("TurnB", pad, false));
		pad.SetActive(true);
		return pad;
	}

	static BezierPoint Point(GameObject pad, string name, float x)
	{
		BezierPoint point = Add<BezierPoint>(Obj(name, pad));
		point.transform.localPosition = new Vector3(x, 150f, 0f);
		return point;
	}
}
