/*
 * A single persistent options screen: it pauses the game while open, fills its UI controls from
 * OptionSetting, lets the player edit them group by group, and writes them back when it closes.
 * OnEnable freezes Time.timeScale and loads values through LoadConfigData. Update sends OK,
 * Cancel, Up and Down to one of three places: the selected item, the yes/no popup, or the popup
 * that picks which player's controller to edit. Close, ToTitle and the reset methods ask through
 * ShowPopup and do their work in its callback. Both players' key bindings sit in buffer fields
 * until SaveConfigData copies them, together with the widget values, to OptionSetting and calls
 * Save.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class OptionMenu : MonoBehaviour

{
	/// <summary>
	/// Set by the first Awake; any later copy destroys its own component and leaves this reference
	/// unchanged.
	/// </summary>
	static private OptionMenu instance = null;
	static public OptionMenu Instance { get { return OptionMenu.instance; } }

	[SerializeField] private GameObject messageWindow;

	[SerializeField] private Selectable menuFirst;
	[SerializeField] private OptionGroup[] groups;
	[SerializeField] private Text title;
	[SerializeField] private Text windowText;
	[SerializeField] private MenuOptionSelect filter;
	[SerializeField] private MenuOptionSelectGauge se;
	[SerializeField] private MenuOptionSelectGauge bgm;
	[SerializeField] private MenuOptionSelectNumber ownMachine;
	[SerializeField] private MenuOptionSelectNumber optionAttack;
	[SerializeField] private MenuOptionSelectNumber continueNum;
	[SerializeField] private MenuOptionSelect language;
	[SerializeField] private MenuOptionManual manual;
	[SerializeField] private Color clearColor;

	private MenuOptionText lastSelected;
	/// <summary>
	/// Index into groups. Cancel returns from any non-zero group to 0, group 5 is controller
	/// configuration, and group 6 hides the message window and clears the background.
	/// </summary>
	private int currentGroup;

	/// <summary>
	/// Set by IEShowPopup and called by OnPopupButton; a newer popup replaces the pending callback.
	/// </summary>
	private Action<bool> popupCallback;
	[SerializeField] private GameObject popupObject;
	[SerializeField] private Text popupText;
	/// <summary>
	/// Time scale from before the menu opened, restored by exits that stay in the current scene.
	/// </summary>
	private float timeScale = 1;

	[SerializeField] private GameObject controllerSettingPopupObject;
	[SerializeField] private MenuOptionSelectKeyConfig buttonA;
	[SerializeField] private MenuOptionSelectKeyConfig buttonB;
	[SerializeField] private MenuOptionSelectKeyConfig buttonX;
	[SerializeField] private MenuOptionSelectKeyConfig buttonY;
	[SerializeField] private MenuOptionSelectKeyConfig buttonL;
	[SerializeField] private MenuOptionSelectKeyConfig buttonR;
	[SerializeField] private MenuOptionSelect vibration;
	/// <summary>
	/// Player number, 1 or 2, whose controller is being edited; in group 5 only that player's OK,
	/// Cancel, Up and Down count.
	/// </summary>
	private int confControllerIndex = 1;

	/// <summary>
	/// Pending bindings for each player. Both players share one set of button widgets, so each
	/// player's values wait here until SaveConfigData stores them.
	/// </summary>
	private OptionSetting.KeyConfig bufferKey1PA;
	private OptionSetting.KeyConfig bufferKey1PB;
	private OptionSetting.KeyConfig bufferKey1PX;
	private OptionSetting.KeyConfig bufferKey1PY;
	private OptionSetting.KeyConfig bufferKey1PL;
	private OptionSetting.KeyConfig bufferKey1PR;
	private bool bufferVibration1P;
	private OptionSetting.KeyConfig bufferKey2PA;
	private OptionSetting.KeyConfig bufferKey2PB;
	private OptionSetting.KeyConfig bufferKey2PX;
	private OptionSetting.KeyConfig bufferKey2PY;
	private OptionSetting.KeyConfig bufferKey2PL;
	private OptionSetting.KeyConfig bufferKey2PR;
	private bool bufferVibration2P;

	/// <summary>
	/// Unity側から言語IDをID変換
	/// </summary>
	/// <param name="ID"></param>
	/// <returns></returns>
	private int GetLanguagesIndexAsLanguageID(int ID)
	{
		// Casts the value to NXNativePlugins.Language and lets the plugin map it; this direction
		// is used both for the platform language and for the stored language.
		return NXNativePlugins.GetLanguageID2AppLangId((NXNativePlugins.Language)ID);
	}
	/// <summary>
	/// index変数を言語IDに変換
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	private int GetLanguagesLanguageIDAsIndex(int index)
	{
		// Maps a language widget index to the stored language id, e.g. index 2 gives 7 and index 4
		// gives 11; any index outside 0..4 falls back to 0, the same as index 0.
		int localizeId = 0;
		switch (index)
		{
			case 0:
				localizeId = 0;
				break;

			case 1:
				localizeId = 1;
				break;

			case 2:
				localizeId = 7;
				break;

			case 3:
				localizeId = 6;
				break;

			case 4:
				localizeId = 11;
				break;

		}
		return localizeId;
	}
	/// <summary>
	/// デフォルト言語のindex値を返す
	/// </summary>
	/// <returns></returns>
	public int DefaultLanguageIndex
    {
		get
        {
			// Converts the platform's language to a widget index; the game-reset paths use it for
			// language.Index.
			return LanguageIdToIndex( NXNativePlugins.GetLanguageID() );
		}
    }
	/// <summary>
	/// NxNativePluginで管理している言語ID(int)からlanguageみたいなindex値に変換
	/// </summary>
	/// <returns></returns>

	private int LanguageIdToIndex(int id)
    {
		return GetLanguagesIndexAsLanguageID(id);
	}


	private void Awake()
	{
		// Destroy(this) removes only the duplicate component, and SetActive(false) below runs in
		// both branches, so the menu always starts hidden until Open activates it.
		if (OptionMenu.instance != null)
		{
			Destroy(this);
		}
		else
		{
			DontDestroyOnLoad(this);
			OptionMenu.instance = this;
		}
		gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		// Started on this object, so the coroutine stops whenever the menu is deactivated.
		StartCoroutine(manual.LoadCoroutine(Localize.Instance.Language));

		popupObject.SetActive(false);
		controllerSettingPopupObject.SetActive(false);
		// Saves the current scale before freezing; the popup coroutines wait with yield return
		// null, which still advances one frame at a time when timeScale is 0.
		timeScale = Time.timeScale;
		Time.timeScale = 0;

		LoadConfigData();

		filter.onChange = OnChangeDisplayFilter;
		// Volume changes go straight into OptionSetting and the sound manager, so the player hears
		// them before anything is saved.
		bgm.onChange = (val) => { OptionSetting.Instance.bgmVolume = val; Rensaren.Singleton<SoundManager>.Instance.UpdateVolume(); };
		se.onChange = (val) => { OptionSetting.Instance.seVolume = val; Rensaren.Singleton<SoundManager>.Instance.UpdateVolume(); };

		// Every opening starts on group 0 with its first item selected.
		ChangeGroup(0);
	}

	private void OnDisable()
	{
        // Clears the selection and hides every group, so the next OnEnable starts from a blank
        // state.
        if (EventSystem.current != null)
        {
			EventSystem.current.SetSelectedGameObject(null);
		}

		for (var i = 0; i < groups.Length; ++i)
        {
			groups[i].gameObject.SetActive(false);
		}
	}

	public void Open()
	{
		var name = SceneManager.GetActiveScene().name;
		// The three scenes listed under the do-nothing case are the only ones where the menu will
		// not open; every other scene name falls into default and opens it.
		switch (name)
		{
			case "Main":
			case "jiki_select":
			case "ranking":
				gameObject.SetActive(true);
				break;

			case "Empty":
			case "ending":
			case "UI_":
				// 何もしない
				break;

			default:
				gameObject.SetActive(true);
				break;
		}
	}

	public void Close()
	{
		// Only the three game values count as a change; display, sound, language and key edits
		// take the else branch and are saved without a prompt. Popup 99 "yes" saves and goes to
		// Main. "No" leads to popup 100, where "yes" discards the game values but keeps display,
		// sound and language, and "no" returns to the menu.
		if (IsValueChanged())
		{
			ShowPopup("99", (flg) => // 保存して終了される場合
			{
				if(flg)
				{
					SaveConfigData();
					Rensaren.Singleton<SoundManager>.Instance.UpdateVolume();
					Localize.Instance.Load();
					gameObject.SetActive(false);
					InputEx.SetPause(true);
					// Set to 1 rather than the saved scale, because the screen changes to Main.
					Time.timeScale = 1;
					ScreenManager.ChangeScreen(ScreenData.Screen.Main);
				}
				else
                {
					ShowPopup("100", (flg2) => // 保存しないで終了される場合
					{
						if(flg2)
                        {
							ReloadGameSetting();
							SaveDisplayAndSound();
							Localize.Instance.Load();
							// Restores the saved scale, since play resumes in the same scene.
							Time.timeScale = timeScale;
							gameObject.SetActive(false);
						}
						else
						{
							ChangeGroup(currentGroup);
						}
					});
				}
			});
		}
		else
		{
			SaveConfigData();
			Localize.Instance.Load();
			Rensaren.Singleton<SoundManager>.Instance.UpdateVolume();
			Time.timeScale = timeScale;
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Same prompts as Close, but every exit path ends with a change to the Main screen.
	/// </summary>
	public void ToTitle()
	{
		if (IsValueChanged())
		{
			ShowPopup("99", (flg) => // 保存して終了される場合
			{
				if (flg)
				{
					SaveConfigData();
					Rensaren.Singleton<SoundManager>.Instance.UpdateVolume();
					Localize.Instance.Load();
					gameObject.SetActive(false);
					InputEx.SetPause(true);
					Time.timeScale = 1;
					ScreenManager.ChangeScreen(ScreenData.Screen.Main);
				}
				else
				{
					ShowPopup("100", (flg2) => // 保存しないで終了される場合
					{
						if (flg2)
						{
							ReloadGameSetting();
							SaveDisplayAndSound();
							Localize.Instance.Load();
							gameObject.SetActive(false);
							InputEx.SetPause(true);
							Time.timeScale = 1;
							ScreenManager.ChangeScreen(ScreenData.Screen.Main);
						}
						else
						{
							ChangeGroup(currentGroup);
						}
					});
				}
			});
		}
		else
		{
			SaveConfigData();
			Rensaren.Singleton<SoundManager>.Instance.UpdateVolume();
			Localize.Instance.Load();
			gameObject.SetActive(false);
			InputEx.SetPause(true);
			Time.timeScale = 1;
			ScreenManager.ChangeScreen(ScreenData.Screen.Main);
		}
	}

	public void MainMenuBack()
    {
		// Goes to Main without calling SaveConfigData, so edited widget values are never written
		// through Save.
		ShowPopup("126", (flg) =>
		{
			if (flg)
			{
				gameObject.SetActive(false);
				InputEx.SetPause(true);
				Time.timeScale = 1;
				ScreenManager.ChangeScreen(ScreenData.Screen.Main);
			}
			else
			{
				ChangeGroup(currentGroup);
			}
		});

	}

	/// <summary>
	/// Activates only groups[index] and hides the others; an index outside the array hides every
	/// group and leaves the title unchanged.
	/// </summary>
	public void ChangeGroup(int index)
	{
		currentGroup = index;

		if (currentGroup == 6)
        {
			messageWindow.SetActive(false);
		}
		else
        {
			messageWindow.SetActive(true);
		}

		for (var i = 0; i < groups.Length; ++i)
		{
			var result = i == index;
			groups[i].gameObject.SetActive(result);
			if (result)
			{
				title.text = Localize.Instance.GetText(groups[i].TitleTextKey);
				groups[i].SetFirstSelect();
			}
		}
	}

	public void OnInitDisplay()
	{
		// The reset handlers change only the widgets; the values reach storage when Close or
		// ToTitle saves. ChangeGroup reselects an item, because IEShowPopup cleared the selection.
		ShowPopup("70", (flg) =>
		{
			if (flg)
			{
				// Index 0 means filter off, as LoadConfigData records; SetFilter applies it at
				// once rather than waiting for a save.
				filter.Index = 0;
				ScreenFilter.instance.SetFilter(false);
			}
			ChangeGroup(currentGroup);
		});
	}

	public void OnInitSound()
	{
		ShowPopup("79", (flg) =>
		{
			if (flg)
			{
				se.Value = OptionSetting.DefaultSeVolume;
				bgm.Value = OptionSetting.DefaultBgmVolume;
			}
			ChangeGroup(currentGroup);
		});
	}

	public void OnInitGame()
	{
		ShowPopup("75", (flg) =>
		{
			if (flg)
			{
				ownMachine.Value = OptionSetting.DefaultOwnMachine;
				optionAttack.Value = OptionSetting.DefaultOptionAttack;
				continueNum.Value = OptionSetting.DefaultContinueNum;
				language.Index = DefaultLanguageIndex;
			}
			ChangeGroup(currentGroup);
		});
	}

	public void OnInitScore()
	{
		ShowPopup("74", (flg) =>
		{
			if (flg)
			{
				// Clears the ranking and leaves for Main without saving the other option widgets.
				RankingManager.ResetRanking();
				gameObject.SetActive(false);
				Localize.Instance.Load();
				InputEx.SetPause(true);
				Time.timeScale = 1;
				ScreenManager.ChangeScreen(ScreenData.Screen.Main);
			}
			ChangeGroup(currentGroup);
		});
	}

	public void OnInitController()
    {
		ShowPopup("119", (flg) =>
		{
			if (flg)
			{
				InitContrillerSetting();
			}
			// Reselects only the current group's first item instead of rebuilding the group.
			groups[currentGroup].SetFirstSelect();
		});
	}

	public void OnInitAll()
	{
		// Resets every widget and both players' bindings, saves them all, and goes to Main.
		ShowPopup("65", (flg) =>
		{
			if (flg)
			{
				filter.Index = 0;
				ScreenFilter.instance.SetFilter(false);
				se.Value = OptionSetting.DefaultSeVolume;
				bgm.Value = OptionSetting.DefaultBgmVolume;
				ownMachine.Value = OptionSetting.DefaultOwnMachine;
				optionAttack.Value = OptionSetting.DefaultOptionAttack;
				continueNum.Value = OptionSetting.DefaultContinueNum;
				language.Index = DefaultLanguageIndex;
				InitContrillerSetting();
				SaveConfigData();
				Rensaren.Singleton<SoundManager>.Instance.UpdateVolume();
				Localize.Instance.Load();
				gameObject.SetActive(false);
				InputEx.SetPause(true);
				Time.timeScale = 1;
				ScreenManager.ChangeScreen(ScreenData.Screen.Main);
			}
			ChangeGroup(currentGroup);
		});
	}

	public void OnManual()
	{
		ChangeGroup(4);
	}

	private void Update()
	{
		// Captured before the OK handling below runs, so the Up/Down and background logic use the
		// item selected at the start of the frame.
		GameObject selected = null;
        if (EventSystem.current != null)
        {
			selected = EventSystem.current.currentSelectedGameObject;
		}

		// 選択中の項目に沿った処理
		if (InputApp.isAllSelect(InputEx.Btn.OK))
		{
			GameObject currentSelected = EventSystem.current.currentSelectedGameObject;
			if(currentSelected != null)
			{
				MenuOptionText text = currentSelected.GetComponent<MenuOptionText>();
				if (text != null)
				{
					if (currentGroup == 5)
                    {
						// In group 5 the button must come from the player being configured;
						// onClick fires only when it has inspector-assigned listeners.
						if (InputApp.isSelect(InputEx.Btn.OK, confControllerIndex) && text.onClick.GetPersistentEventCount() > 0)
						{
							SoundManager.CallSE("CURSOR");
							text.onClick.Invoke();
						}
					}
					else
					{
						if (text.onClick.GetPersistentEventCount() > 0)
						{
							SoundManager.CallSE("CURSOR");
							text.onClick.Invoke();
						}
					}
				}
                else
                {
					MenuOptionPopupButton popBtn = currentSelected.GetComponent<MenuOptionPopupButton>();
					if(popBtn != null)
                    {
						if (currentGroup == 5)
						{
							if (InputApp.isSelect(InputEx.Btn.OK, confControllerIndex))
							{
								SoundManager.CallSE("CURSOR");
								popBtn.onClick.Invoke();
							}
						}
						else
						{
							SoundManager.CallSE("CURSOR");
							popBtn.onClick.Invoke();
						}
					}
				}
			}
		}

		// 共通項目に沿った処理
		if (popupObject.activeSelf)
		{
			if (InputApp.isAllSelect(InputEx.Btn.CANCEL))
			{
				if (currentGroup == 5)
				{
					if (InputApp.isSelect(InputEx.Btn.CANCEL, confControllerIndex))
					{
						SoundManager.CallSE("CURSOR");
						OnPopupButton(false);
					}
				}
				else
				{
					SoundManager.CallSE("CURSOR");
					OnPopupButton(false);
				}
			}
			else if (InputApp.isAllSelect(InputEx.Btn.OK))
            {
				if (currentGroup == 5)
				{
					if (InputApp.isSelect(InputEx.Btn.OK, confControllerIndex))
					{
						SoundManager.CallSE("CURSOR");
						OnPopupButton(true);
					}
				}
				else
				{
					SoundManager.CallSE("CURSOR");
					OnPopupButton(true);
				}
			}
		}
		else if (controllerSettingPopupObject.activeSelf)
        {
			// In the player-choice popup, Cancel is read only from player 1, while OK from player
			// 1 or player 2 chooses which player to configure.
			if (InputApp.isSelect(InputEx.Btn.CANCEL, 1))
			{
				SoundManager.CallSE("CURSOR");
				OnControllerPopupButton(false, 0);
			}
			else if (InputApp.isSelect(InputEx.Btn.OK, 1))
			{
				SoundManager.CallSE("CURSOR");
				OnControllerPopupButton(true, 1);
			}
			else if (InputApp.isSelect(InputEx.Btn.OK, 2))
			{
				SoundManager.CallSE("CURSOR");
				OnControllerPopupButton(true, 2);
			}
		}
		else
		{
			// Cancel in group 5 commits the edited bindings to the buffers, in any other non-zero
			// group it returns to group 0, and in group 0 it runs Close.
			if (InputApp.isAllSelect(InputEx.Btn.CANCEL))
			{
				if (currentGroup != 0)
				{
					if (currentGroup == 5)
                    {
						if (InputApp.isSelect(InputEx.Btn.CANCEL, confControllerIndex))
						{
							SoundManager.CallSE("CURSOR");
							OnCloseControllerSetting();
						}
                    }
					else
                    {
						SoundManager.CallSE("CURSOR");
						ChangeGroup(0);
					}
				}
				else
				{
					SoundManager.CallSE("CURSOR");
					Close();
				}
			}


			if (selected != null)
			{
				// Up and Down move between MenuOptionText items by their own OnUpText and
				// OnDownText links and record the new item on the group.
				var selectable = selected.GetComponent<MenuOptionText>();
				if (selectable != null)
				{
					if (currentGroup == 5)
                    {
						if (InputApp.isSelect(InputEx.Btn.DOWN, confControllerIndex))
						{
							groups[currentGroup].lastSelected = selectable.OnDownText;
							selectable.OnDownText.Select();
						}

						if (InputApp.isSelect(InputEx.Btn.UP, confControllerIndex))
						{
							groups[currentGroup].lastSelected = selectable.OnUpText;
							selectable.OnUpText.Select();
						}
					}
					else
                    {
						if (InputApp.isAllSelect(InputEx.Btn.DOWN))
                        {
							groups[currentGroup].lastSelected = selectable.OnDownText;
							selectable.OnDownText.Select();
						}

						if (InputApp.isAllSelect(InputEx.Btn.UP))
						{
							groups[currentGroup].lastSelected = selectable.OnUpText;
							selectable.OnUpText.Select();
						}
					}
				}
			}
		}

		// The background turns clear while the filter item is selected or group 6 is shown and
		// black otherwise; with nothing selected it keeps its last colour.
		if (selected != null)
		{
			var self = selected.GetComponent<MenuOptionSelect>();
			if (self != null && self == filter)
			{
				GetComponent<Image>().color = clearColor;
			}
			else
			{
				if (currentGroup == 6)
				{
					GetComponent<Image>().color = clearColor;
				}
				else
				{
					GetComponent<Image>().color = Color.black;
				}
			}
		}
	}

	private void SaveConfigData()
	{
		// Filter index 1 is stored as true and any other index as false.
		OptionSetting.Instance.screenFileter = filter.Index == 1;
		OptionSetting.Instance.seVolume = se.Value;
		OptionSetting.Instance.bgmVolume = bgm.Value;
		OptionSetting.Instance.ownMachine = ownMachine.Value;
		OptionSetting.Instance.optionAttack = optionAttack.Value;
		OptionSetting.Instance.continueNum = continueNum.Value;
		// Uses the fixed index-to-id table, while LoadConfigData reads the value back through
		// LanguageIdToIndex.
		OptionSetting.Instance.language = GetLanguagesLanguageIDAsIndex(language.Index);
		OptionSetting.Instance.key1PA = bufferKey1PA;
		OptionSetting.Instance.key1PB = bufferKey1PB;
		OptionSetting.Instance.key1PX = bufferKey1PX;
		OptionSetting.Instance.key1PY = bufferKey1PY;
		OptionSetting.Instance.key1PL = bufferKey1PL;
		OptionSetting.Instance.key1PR = bufferKey1PR;
		OptionSetting.Instance.Vibration1P = bufferVibration1P;
		OptionSetting.Instance.key2PA = bufferKey2PA;
		OptionSetting.Instance.key2PB = bufferKey2PB;
		OptionSetting.Instance.key2PX = bufferKey2PX;
		OptionSetting.Instance.key2PY = bufferKey2PY;
		OptionSetting.Instance.key2PL = bufferKey2PL;
		OptionSetting.Instance.key2PR = bufferKey2PR;
		OptionSetting.Instance.Vibration2P = bufferVibration2P;


		OptionSetting.Instance.Save();
	}

	/// <summary>
	/// Writes only the filter, volumes and language, leaving the three game values and key buffers
	/// as last saved.
	/// </summary>
	private void SaveDisplayAndSound()
    {
		OptionSetting.Instance.screenFileter = filter.Index == 1;
		OptionSetting.Instance.seVolume = se.Value;
		OptionSetting.Instance.bgmVolume = bgm.Value;
		OptionSetting.Instance.language = GetLanguagesLanguageIDAsIndex( language.Index );

		OptionSetting.Instance.Save();
	}

	private void LoadConfigData()
	{
		filter.Index = !OptionSetting.Instance.screenFileter ? 0 : 1; // 0:しない 1:する
		se.Value = OptionSetting.Instance.seVolume;
		bgm.Value = OptionSetting.Instance.bgmVolume;
		ownMachine.Value = OptionSetting.Instance.ownMachine;
		optionAttack.Value = OptionSetting.Instance.optionAttack;
		continueNum.Value = OptionSetting.Instance.continueNum;
		// Language goes through the plugin mapping to become a widget index.
		language.Index = LanguageIdToIndex( OptionSetting.Instance.language );
		bufferKey1PA = OptionSetting.Instance.key1PA;
		bufferKey1PB = OptionSetting.Instance.key1PB;
		bufferKey1PX = OptionSetting.Instance.key1PX;
		bufferKey1PY = OptionSetting.Instance.key1PY;
		bufferKey1PL = OptionSetting.Instance.key1PL;
		bufferKey1PR = OptionSetting.Instance.key1PR;
		bufferVibration1P = OptionSetting.Instance.Vibration1P;
		bufferKey2PA = OptionSetting.Instance.key2PA;
		bufferKey2PB = OptionSetting.Instance.key2PB;
		bufferKey2PX = OptionSetting.Instance.key2PX;
		bufferKey2PY = OptionSetting.Instance.key2PY;
		bufferKey2PL = OptionSetting.Instance.key2PL;
		bufferKey2PR = OptionSetting.Instance.key2PR;
		bufferVibration2P = OptionSetting.Instance.Vibration2P;
	}
	public void SetWindowMessage(string key)
	{
		// A null or empty key leaves the current window text in place.
		if(!string.IsNullOrEmpty(key))
        {
			windowText.text = Localize.Instance.GetText(key);
		}
	}
	public void OnPopupButton(bool result)
	{
		// The popup is hidden before the callback, because the callback may open another popup,
		// which reactivates this object two frames later.
		popupObject.SetActive(false);
		if(popupCallback != null)
        {
			popupCallback(result);
		}
	}
	/// <summary>
	/// Only the three game values are compared; other edits never trigger the save prompt.
	/// </summary>
	private bool IsValueChanged()
    {
		if(
			OptionSetting.Instance.ownMachine != ownMachine.Value ||
			OptionSetting.Instance.optionAttack != optionAttack.Value ||
			OptionSetting.Instance.continueNum != continueNum.Value)
		{
			return true;
		}
		return false;
	}

	public void OnChangeDisplayFilter(int index)
	{
		ScreenFilter.instance.SetFilter(index != 0);
	}
	public void ReloadGameSetting()
    {
		ownMachine.Value = OptionSetting.Instance.ownMachine;
		optionAttack.Value = OptionSetting.Instance.optionAttack;
		continueNum.Value = OptionSetting.Instance.continueNum;
	}

	private void ShowPopup(string messageKey, Action<bool> callback)
    {
		StartCoroutine(IEShowPopup(messageKey, callback));
	}

	private IEnumerator IEShowPopup(string messageKey, Action<bool> callback)
	{
		// Waits two frames. Without the wait, a popup opened by an onClick earlier in Update would
		// be answered by the same OK press in the popup branch of that frame.
		yield return null;
		yield return null;

		popupCallback = callback;
		popupObject.SetActive(true);
		popupText.text = Localize.Instance.GetText(messageKey);
		// Clearing the selection keeps OK from also triggering menu items while the popup is open.
		EventSystem.current.SetSelectedGameObject(null);
	}

	public void ShowControllerPopup()
    {
		StartCoroutine(IEShowControllerPopup());
	}

	private IEnumerator IEShowControllerPopup()
	{
		// Waits one frame, so the press that opened this popup is not read as the player choice in
		// the same Update.
		yield return null;

		controllerSettingPopupObject.SetActive(true);
		EventSystem.current.SetSelectedGameObject(null);
	}

	public void OnControllerPopupButton(bool result, int player)
	{
		// On confirm, the chosen player's buffers are loaded into the shared widgets, which are
		// enabled for that player before switching to group 5; on cancel the menu returns to group
		// 0.
		if (result)
        {
			confControllerIndex = player;

			if(player == 1)
            {
				// The cast assumes widget indices and KeyConfig values share one numbering;
				// OnCloseControllerSetting casts the other way.
				buttonA.Index = (int)bufferKey1PA;
				buttonB.Index = (int)bufferKey1PB;
				buttonX.Index = (int)bufferKey1PX;
				buttonY.Index = (int)bufferKey1PY;
				buttonL.Index = (int)bufferKey1PL;
				buttonR.Index = (int)bufferKey1PR;
				// Vibration index 1 means on and 0 means off.
				vibration.Index = bufferVibration1P ? 1 : 0;
				buttonA.SetEnable1PController();
				buttonB.SetEnable1PController();
				buttonX.SetEnable1PController();
				buttonY.SetEnable1PController();
				buttonL.SetEnable1PController();
				buttonR.SetEnable1PController();
				vibration.SetEnable1PController();
            }
            else
            {
				buttonA.Index = (int)bufferKey2PA;
				buttonB.Index = (int)bufferKey2PB;
				buttonX.Index = (int)bufferKey2PX;
				buttonY.Index = (int)bufferKey2PY;
				buttonL.Index = (int)bufferKey2PL;
				buttonR.Index = (int)bufferKey2PR;
				vibration.Index = bufferVibration2P ? 1 : 0;
				buttonA.SetEnable2PController();
				buttonB.SetEnable2PController();
				buttonX.SetEnable2PController();
				buttonY.SetEnable2PController();
				buttonL.SetEnable2PController();
				buttonR.SetEnable2PController();
				vibration.SetEnable2PController();
			}
			
			ChangeGroup(5);
		}
		else
		{
			ChangeGroup(0);
		}

		controllerSettingPopupObject.SetActive(false);
	}
	public void OnCloseControllerSetting()
    {
		// Copies the shared widgets back into the player chosen in OnControllerPopupButton;
		// nothing reaches OptionSetting until SaveConfigData runs.
		if(confControllerIndex == 1)
        {
			bufferKey1PA = (OptionSetting.KeyConfig)buttonA.Index;
			bufferKey1PB = (OptionSetting.KeyConfig)buttonB.Index;
			bufferKey1PX = (OptionSetting.KeyConfig)buttonX.Index;
			bufferKey1PY = (OptionSetting.KeyConfig)buttonY.Index;
			bufferKey1PL = (OptionSetting.KeyConfig)buttonL.Index;
			bufferKey1PR = (OptionSetting.KeyConfig)buttonR.Index;
			bufferVibration1P = (vibration.Index == 1);
		}
        else
        {
			bufferKey2PA = (OptionSetting.KeyConfig)buttonA.Index;
			bufferKey2PB = (OptionSetting.KeyConfig)buttonB.Index;
			bufferKey2PX = (OptionSetting.KeyConfig)buttonX.Index;
			bufferKey2PY = (OptionSetting.KeyConfig)buttonY.Index;
			bufferKey2PL = (OptionSetting.KeyConfig)buttonL.Index;
			bufferKey2PR = (OptionSetting.KeyConfig)buttonR.Index;
			bufferVibration2P = (vibration.Index == 1);
		}
		ChangeGroup(0);
	}
	public void InitContrillerSetting()
    {
		// Sets the shared widgets to the default indices and resets both players' buffers,
		// whichever player the widgets were showing.
		buttonA.Index = 2; // ゲームドライヴA
		buttonB.Index = 1; // ゲームドライヴB
		buttonX.Index = 3; // ゲームドライヴ S5
		buttonY.Index = 2; // ゲームドライヴ A
		buttonL.Index = 0; // 未設定
		buttonR.Index = 0; // 未設定
		vibration.Index = 1; // 振動するの選択肢にする様に調整
		bufferKey1PA = bufferKey2PA = OptionSetting.KeyConfig.Marker;
		bufferKey1PB = bufferKey2PB = OptionSetting.KeyConfig.Shot;
		bufferKey1PX = bufferKey2PX = OptionSetting.KeyConfig.OptionAttack;
		bufferKey1PY = bufferKey2PY = OptionSetting.KeyConfig.Marker;
		bufferKey1PL = bufferKey2PL = OptionSetting.KeyConfig.None;
		bufferKey1PR = bufferKey2PR = OptionSetting.KeyConfig.None;
		bufferVibration1P = bufferVibration2P = true;
	}
}
