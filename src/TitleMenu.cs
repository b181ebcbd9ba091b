/*
 * Runs the title menu with keyboard or gamepad input: game start with difficulty choice, score
 * attack and ranking, plus an option page with two sliders. Each frame UpdateMainMenu reads the
 * input flags, moves the cursor through UpdateSelect, and acts on OK or cancel. Choosing a mode
 * calls SelectMenu, whose OnEnterMenu(0) starts IEJikiSelectScene; that coroutine fills PlayerInfo
 * from OptionSetting and moves to the character select screen. isNextScene blocks further input
 * once a transition has begun.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Rensaren;

public class TitleMenu : SelectMenuSystemMessageTarget {
	/// <summary>
	/// difficultNum is the wrap size UpdateDifficult uses (indices 0 to 6); scoreAttackDifficult is
	/// the index that score attack forces.
	/// </summary>
	readonly int difficultNum = 7;
	readonly int scoreAttackDifficult = 3;

	enum MainID {
		MIN = -1,
		MainMenu = 0,
		Option,
		MAX
	}
	enum MainMenuID {
		MIN = -1,
		GameStart,
		ScoreAttack,
		Ranking,
		NUM
	}
	enum OptionID {
		MIN = 0,
		Speed = 0,
		Rotate,
		Back,
		MAX
	}
	[SerializeField]
	TitleMenuUnderText underText;

	bool isNextScene;
	[SerializeField]
	TitleMenuDifficultySetting titleMenuDifficult;

	MainID mainID = MainID.MainMenu;
	MainMenuID m_menuID = MainMenuID.GameStart;
	OptionID optionID = OptionID.MIN;

	bool isLeft;
	bool isRight;
	bool isUp;
	bool isDown;
	bool isELEFT;
	bool isERIGHT;
	bool isOK;
	bool isCansel;
	CanvasGroup canvasGroup;
	float InputWait;
	bool isStartClick;

	/// <summary>
	/// OnEnterMenu(-1) resets the under text to message 0; Init runs one frame later, after the
	/// EventSystem selection is cleared.
	/// </summary>
	void OnEnable() {
		isNextScene = false;
		OnEnterMenu(-1);
		StartCoroutine(IEInEnable());
	}

	IEnumerator IEInEnable() {
		EventSystem.current.SetSelectedGameObject(null);
		yield return null;
		Init();
	}

	public override void OnEnterMenu(int index) {
		if (isNextScene) {
			return;
		}
		// Index 0 starts the game, 1 shows message 1, and every other value shows message 0.
		switch(index) {
		case 0:
			//やり直す場合は「コンティニュー-詳細-足枷を付ける-OK」
			//最初から場合は「難易度選択-(足枷を付けない)-OK
			StartCoroutine("IEJikiSelectScene");//スコアアタックシーンへ
			break;
		case 1:
			underText.SetMessage(1);
			break;
		case 2:
			underText.SetMessage(0);
			break;
		case 3:
			underText.SetMessage(0);
			break;
		default:
			underText.SetMessage(0);
			break;
		}
	}

	/// <summary>
	/// Stamina is ownMachine minus one, so the default of 3 gives 2. Score attack overrides both
	/// stamina and credits to 2 whatever the options say. isNextScene is set first so that menu
	/// input stops at once.
	/// </summary>
	IEnumerator IEJikiSelectScene() {
		isNextScene = true;
		SoundManager.CallSE("PUSH_START");//音
		ScreenManager.CallFadeIn(1.0f);
		PlayerInfo.Initialize();
		PlayerInfo.p1_stamina = OptionSetting.Instance.ownMachine - 1;
		PlayerInfo.p2_stamina = OptionSetting.Instance.ownMachine - 1;

		if(PlayerInfo.scoreAttack){
			PlayerInfo.p1_stamina = 2;
			PlayerInfo.p2_stamina = 2;
		}

		PlayerInfo.credit = OptionSetting.Instance.continueNum;
		if(PlayerInfo.scoreAttack){
			PlayerInfo.credit = 2;
		}

		Singleton<ScreenManager>.Instance.StageDetermination();
		// Waits for the fade-in to finish before switching screens; if ChangeScreen returns false,
		// the screen fades back out.
		while(ScreenManager.isFade) {
			yield return null;
		}
		if(!ScreenManager.ChangeScreen(ScreenData.Screen.jiki_select)) {
			// 移動したいBlocksが未設定
			Debug.Log("Error! Don't select [Empty] scene!");
			Debug.Log("       Now select [jiki_select] scene.");
			ScreenManager.CallFadeOut(1.0f);
		}
	}

	void Init() {
		if(canvasGroup == null) {
			canvasGroup = GetComponent<CanvasGroup>();
		}
		
		canvasGroup.alpha = 1;

		mainID = MainID.MainMenu;
		m_menuID = MainMenuID.GameStart;
		optionID = OptionID.MIN;
		UpdateSelect();
		isStartClick = false;
		isNextScene = false;
	}

	void Start() {
		Init();
	}

	bool isRankingBack;

	void Update() {
		UpdateMainMenu();
	}

	/// <summary>
	/// The input flags are refreshed every frame, even when the checks below block menu handling.
	/// </summary>
	void UpdateMainMenu() {
		if(InputApp.isAllSelect(InputEx.Btn.UP)) {
			isUp = true;
		} else {
			isUp = false;
		}
		if(InputApp.isAllSelect(InputEx.Btn.DOWN)) {
			isDown = true;
		} else {
			isDown = false;
		}
		if(InputApp.isAllSelect(InputEx.Btn.LEFT)) {
			isLeft = true;
		} else {
			isLeft = false;
		}
		if(InputApp.isAllSelect(InputEx.Btn.RIGHT)) {
			isRight = true;
		} else {
			isRight = false;
		}
		if(InputApp.isEnterWithAll(InputEx.Btn.LEFT)) {
			isELEFT = true;
		} else {
			isELEFT = false;
		}
		if(InputApp.isEnterWithAll(InputEx.Btn.RIGHT)) {
			isERIGHT = true;
		} else {
			isERIGHT = false;
		}
		if(InputApp.isOKWithAll()) {
			isOK = true;
		} else {
			isOK = false;
		}
		if(InputApp.isAllSelect(InputEx.Btn.CANCEL)) {
			isCansel = true;
		} else {
			isCansel = false;
		}

		// Menu handling is skipped while the ranking manager is missing or calling the title,
		// while the option menu is open, or once a scene change has begun.
		if(RankingManager._instance == null || RankingManager._instance.isCallTitle || OptionMenu.Instance.gameObject.activeSelf || isNextScene) {
			return;
		}

		switch(mainID) {
		case MainID.MainMenu:
			switch(m_menuID) {
			case MainMenuID.GameStart:
				// On GameStart, left or right changes the difficulty, and up or down moves the
				// cursor.
				if(isLeft || isRight) {
					UpdateDifficult();
					SoundManager.CallSE("CURSOR");
				} else if(isUp || isDown) {
					UpdateSelect();
					SoundManager.CallSE("CURSOR");
				}
			
				break;

			case MainMenuID.ScoreAttack:
				if(isUp || isDown) {
					UpdateSelect();
					SoundManager.CallSE("CURSOR");
				}
				break;
            case MainMenuID.Ranking:
				if(isUp || isDown) {
					UpdateSelect();
					SoundManager.CallSE("CURSOR");
				}
				break;
			}
			break;

		case MainID.Option:
			switch(optionID) {
			case OptionID.MIN:
				// Sliders use isEnterWithAll for left and right, and each call moves the value by
				// 0.01.
				if(isELEFT || isERIGHT) {
					UpdateSlider(transform.Find("MenuWindow/Base/Option/Speedfactor/Slider").GetComponent<Slider>());
				} else if(isUp || isDown) {
					UpdateSelect();
					SoundManager.CallSE("CURSOR");
				}
				break;
			case OptionID.Rotate:
				if(isELEFT || isERIGHT) {
					UpdateSlider(transform.Find("MenuWindow/Base/Option/Rotatefactor/Slider").GetComponent<Slider>());
				} else if(isUp || isDown) {
					UpdateSelect();
					SoundManager.CallSE("CURSOR");
				}
				break;
			case OptionID.Back:
				if(isUp || isDown) {
					UpdateSelect();
					SoundManager.CallSE("CURSOR");
				}
				break;
			}
			break;
		}

		// While isRankingBack is set, OK and cancel are ignored for the rest of this frame;
		// LateUpdate clears the flag.
		if(isOK && !isRankingBack) {
			switch(mainID) {
			case MainID.MainMenu:
				switch(m_menuID) {
				case MainMenuID.GameStart:
					// isStartClick stops a second start; the code records whether player 2 was the
					// one who pressed OK.
					if(!isStartClick) {
						PlayerInfo.scoreAttack = false;
						isStartClick = true;
						if (InputApp.isOK(2))
						{
							PlayerInfo.isStartClickPlayer2 = true;
						}
						else
						{
							PlayerInfo.isStartClickPlayer2 = false;
						}
						SelectMenu(0, mainID, false);
					}
					break;

				case MainMenuID.ScoreAttack:
					if(!isStartClick) {
						PlayerInfo.scoreAttack = true;
						// Score attack forces difficulty index 3 before the start transition.
						titleMenuDifficult.SetIndex(scoreAttackDifficult);
						isStartClick = true;
						if (InputApp.isOK(2))
						{
							PlayerInfo.isStartClickPlayer2 = true;
						}
						else
						{
							PlayerInfo.isStartClickPlayer2 = false;
						}
						SelectMenu(0, mainID, false);
					}
					break;

				case MainMenuID.Ranking:
					transform.Find("MenuWindow/Base/Main/Ranking").GetComponent<Button>().onClick.Invoke();
					// Invokes the ranking button, registers a callback that sets isRankingBack,
					// and hides this menu by setting its alpha to 0.
					RankingManager.T_CallInit(() => { isRankingBack = true; });
					this.canvasGroup.alpha = 0;
					SoundManager.CallSE("SELECT_CURSOR");
					break;
				}
				break;

			case MainID.Option:
				switch(optionID) {
				case OptionID.MIN:
					UpdateSelect();
					break;

				case OptionID.Rotate:
					UpdateSelect();
					break;

				case OptionID.Back:
					transform.Find("MenuWindow/Base/Option/Back").GetComponent<Button>().onClick.Invoke();
					SelectMenu(-1, MainID.MainMenu);
					break;
				}

				break;
			}
		} else if(isCansel && !isRankingBack) {
			switch(mainID) {
			case MainID.MainMenu:
				// Cancel on the main page deactivates the whole menu; OnEnable resets it when it
				// is shown again.
				gameObject.SetActive(false);
				SoundManager.CallSE("CURSOR_BACK");
				break;
			case MainID.Option:
				transform.Find("MenuWindow/Base/Option/Back").GetComponent<Button>().onClick.Invoke();
				SelectMenu(-1, MainID.MainMenu);
				SoundManager.CallSE("CURSOR_BACK");
				break;
			}
		}
	}

	/// <summary>
	/// Runs after Update, so the frame in which ranking returns still ignores OK and cancel; alpha
	/// is then restored.
	/// </summary>
	void LateUpdate() {
		if(isRankingBack) {
			isRankingBack = false;
			canvasGroup.alpha = 1f;
		}
	}

	void SelectMenu(int _menuID, MainID _mainID, bool isCallSE = true) {
		OnEnterMenu(_menuID);
		mainID = _mainID;
		UpdateSelect();

		if (isCallSE) {
			SoundManager.CallSE("CURSOR_SELECT");
		}
	}

	/// <summary>
	/// Moves the cursor with wrap-around: up from GameStart goes to Ranking, and down from Ranking
	/// goes back to GameStart (the option page works the same way). It then hands the matching
	/// object to the EventSystem. Both sliders get Exit before the chosen one gets Enter.
	/// </summary>
	void UpdateSelect() {
		if(isUp) {
			switch(mainID) {
			case MainID.MainMenu:
				m_menuID--;
				if(m_menuID< 0) {
					m_menuID = MainMenuID.Ranking;
				}
				break;
			case MainID.Option:
				optionID--;
				if(optionID < 0) {
					optionID = OptionID.Back;
				}
				break;
			}
		} else if(isDown) {
			switch(mainID) {
			case MainID.MainMenu:
				m_menuID++;
				if(m_menuID > MainMenuID.Ranking) {
					m_menuID = MainMenuID.GameStart;
				}
				break;
			case MainID.Option:
				optionID++;
				if(optionID > OptionID.Back) {
					optionID = OptionID.MIN;
				}
				break;
			}
		}

		GameObject selectGO = null;
		switch(mainID) {
		case MainID.MainMenu:
			switch(m_menuID) {
			case MainMenuID.GameStart:
				selectGO = transform.Find("MenuWindow/Base/Main/GameStart_up").gameObject;
				break;
			case MainMenuID.ScoreAttack:
				selectGO = transform.Find("MenuWindow/Base/Main/ScoreAttack").gameObject;
				break;
			case MainMenuID.Ranking:
				selectGO = transform.Find("MenuWindow/Base/Main/Ranking").gameObject;
				break;
			}
			break;

		case MainID.Option:
			GameObject speedSliderGO = transform.Find("MenuWindow/Base/Option/Speedfactor/Slider").gameObject;
			GameObject rotateSliderGO = transform.Find("MenuWindow/Base/Option/Rotatefactor/Slider").gameObject;

			speedSliderGO.GetComponent<SliderEX>().Exit();
			rotateSliderGO.GetComponent<SliderEX>().Exit();
			switch(optionID) {
			case OptionID.MIN:
				speedSliderGO.GetComponent<SliderEX>().Enter();
				selectGO = speedSliderGO;
				break;
			case OptionID.Rotate:
				rotateSliderGO.GetComponent<SliderEX>().Enter();
				selectGO = rotateSliderGO;
				break;
			case OptionID.Back:
				selectGO = transform.Find("MenuWindow/Base/Option/Back").gameObject;
				break;
			}
			break;
		}
		EventSystem.current.SetSelectedGameObject(selectGO);
	}

	/// <summary>
	/// Left from index 0 wraps to 6 and right from 6 wraps to 0; SetIndex is called only when the
	/// index actually changes.
	/// </summary>
	void UpdateDifficult() {
		int nextIndex = titleMenuDifficult.index;
		int prevIndex = nextIndex;
		if(isLeft) {
			nextIndex--;
		} else if(isRight) {
			nextIndex++;
		}

		if(nextIndex < 0) {
			nextIndex = difficultNum - 1;
		}
		if(nextIndex >= difficultNum) {
			nextIndex = 0;
		}
		if(prevIndex != nextIndex) {
			titleMenuDifficult.SetIndex(nextIndex);
		}
	}
	void UpdateSlider(Slider slider) {
		if(isELEFT) {
			slider.value -= 0.01f;
		} else if(isERIGHT) {
			slider.value += 0.01f;
		}
	}
}
