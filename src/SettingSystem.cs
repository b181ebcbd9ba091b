/// <summary>
/// Input selection numbers, as InputEx's 1-based controller select.
/// </summary>
public static class SettingSystem
{
	public enum ControlMethodNum
	{
		CONTROLLER_1P = 1,
		CONTROLLER_2P = 2,
	}
}
