using UnityEngine;

public class OptionMenuHundle : MonoBehaviour {

	private void Update()
	{
		// START and Return open the menu only when no fade or scene change is running and it is
		// not already open.
		if(InputApp.isAllSelect(InputEx.Btn.START) && !ScreenManager.isFade && !Rensaren.Singleton<ScreenManager>.Instance.isSceneChange && !OptionMenu.Instance.gameObject.activeSelf)
        {
			OptionMenu.Instance.Open();
        }

		if (Input.GetKeyDown(KeyCode.Return) && !ScreenManager.isFade && !Rensaren.Singleton<ScreenManager>.Instance.isSceneChange && !OptionMenu.Instance.gameObject.activeSelf)
		{
			OptionMenu.Instance.Open();
		}

		// Escape quits the application in any scene.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Quit();
		}
	}

	void Quit()
	{
		Application.Quit();
	}
}
