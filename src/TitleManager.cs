/*
 * Drives the title screen by switching between child scene objects. On first boot, Init resets
 * PlayerInfo and runs IEwaitInit: it shows the splash scene, waits for ScreenManager to finish
 * CallMain, calls MainAwake, shows the loading object until resources are loaded, waits for the
 * Splash isEndFlag, then shows the title scene. Load, used when returning to the title, sets the
 * title scene directly and makes the next Init skip all of that. Update swaps the progress slider
 * and the tap prompt using ScreenManager.LoadSceneSeek, and an OK press opens the title menu
 * through Next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Rensaren;

/// <summary>
/// Title manager.
/// タイトル管理
/// </summary>
public class TitleManager : ScreenBase {
	[SerializeField]
	GameObject[] scenes;
	[SerializeField]
	GameObject titleMenu;

	struct SceneId {
		public const int Splash = 0;
		public const int HowToPlay = 1;
		public const int Opening = 2;
		public const int Title = 3;
		public const int End = 4;
	}

	int currentSceneId {
		get {
			return _currentSceneId;
		}
		set {
			_currentSceneId = value;
		}
	}
	/// <summary>
	/// Starts on the title scene, so UpdateTitle accepts OK as soon as the menu button is enabled.
	/// </summary>
	int _currentSceneId = SceneId.Title;
	[SerializeField]
	float fadeSpeed = 1.0f;
	[SerializeField]
	GameObject nowloadingObj;
	[SerializeField]
	Slider slider;
	[SerializeField]
	Animator titleAnimation;

	[SerializeField]
	Button buttonOpenMenu;
	[SerializeField]
	List<ParticleSystem> particleSparks;
	bool isSecondCall;

	public override void Load() {
		titleMenu.SetActive(false);
		SoundManager.StopBGM();
		SoundManager.StopBossSE("ALL DELETE SE");
		//タイトルについたら初期化
		SetScene(SceneId.Title);
		// Tells the next Init to stop after CallMain and skip the splash and loading sequence.
		isSecondCall = true;
	}

	public override void Init() {
		base.Init();
		Singleton<ScreenManager>.Instance.CallMain();
		if(isSecondCall) {
			return;
		}
		//値を初期化して
		PlayerInfo.Initialize();
		titleMenu.SetActive(false);
		slider.gameObject.SetActive(true);
		SoundManager.StopBGM();
		SoundManager.StopBossSE("ALL DELETE SE");
		optionHundler.enabled = false;

		//ロゴアニメーション再生までの間
		StartCoroutine("IEwaitInit");
	}

	[SerializeField]
	OptionMenuHundle optionHundler;
	[SerializeField]
	GameObject titleMenuView;
	IEnumerator IEwaitInit() {
		//開始時の演出
		SetScene(SceneId.Splash);
		while(!ScreenManager.isEndCallMain) {
			yield return null;
		}
		Singleton<ScreenManager>.Instance.MainAwake();
		if(nowloadingObj != null) {
			nowloadingObj.SetActive(true);
		}
		// While the loading object is active, Update and Next both return early, so no input is
		// taken until resources finish loading.
		while(!Singleton<ScreenManager>.Instance.isLoadingResource) {
			yield return null;
		}
		if(nowloadingObj != null) {
			nowloadingObj.SetActive(false);
		}
		while(scenes[SceneId.Splash].GetComponent<Splash>().isEndFlag == false) {
			yield return null;
		}
		SetScene(SceneId.Title);
	}

	bool isTitleMenuView {
		get {
			if(titleMenuView == null) {
				return false;
			}
			return titleMenuView.activeSelf;
		}
	}

	void Start() {
		optionHundler.enabled = false;
		if(nowloadingObj != null) {
			nowloadingObj.SetActive(false);
		}
	}

	//タップしたとき(タイトルの時)
	public void Next() {
		//キーロード中は入力を受け付けない
		if(nowloadingObj.activeSelf) {
			return;
		}
		if (OptionMenu.Instance.gameObject.activeSelf)
		{
			return;
		}
		// The menu opens only on the title scene once scene loading progress has reached 1.0.
		if(currentSceneId == SceneId.Title && ScreenManager.LoadSceneSeek >= 1.0f) {
			SoundManager.CallSE("COIN_INSERT");
			titleMenu.SetActive(true);
		}
	}

	/// <summary>
	/// Activates only the scenes entry whose index equals sceneId; for example, SetScene(0) shows
	/// scenes[0] and hides the rest. BGM is stopped on every switch.
	/// </summary>
	public void SetScene(int sceneId) {
		currentSceneId = sceneId;
		for(int i = 0; i < scenes.Length; ++i) {
			scenes[i].SetActive(i == sceneId);
		}
		if(currentSceneId == SceneId.Title) {
			titleAnimation.Play("TitleLogo");
		}
		SoundManager.StopBGM();
	}

	//****************************
	//UPDATE         UPDATE
	//****************************
	void Update() {
		//キーロード中は入力を受け付けない
		if(nowloadingObj.activeSelf) {
			return;
		}

		// Until OnEndLogoAnimation has run and while the menu view is hidden, nothing is toggled
		// here; when it is, progress below 1.0 shows the slider in place of the tap prompt.
		if(endLogoAnimation && !isTitleMenuView) {
			if(ScreenManager.LoadSceneSeek < 1.0f) {
				slider.gameObject.SetActive(true);
				tapScreenObject.SetActive(false);
			} else {
				slider.gameObject.SetActive(false);
				tapScreenObject.SetActive(true);
			}
		} else if(isTitleMenuView){
			slider.gameObject.SetActive(false);
			tapScreenObject.SetActive(false);
		}
		// The slider mirrors LoadSceneSeek and hides itself once it reaches 1.0.
		if(slider != null && slider.gameObject.activeInHierarchy == true)
		{
			if(slider.value < 1.0f || ScreenManager.LoadSceneSeek < 1.0f){
                slider.value = ScreenManager.LoadSceneSeek;
				if(slider.value >= 1.0f){
					slider.gameObject.SetActive(false);
				}
			}
		}

		UpdateTitle();
	}

	public void SetEnableOpenMenu(bool enabled) {
		buttonOpenMenu.enabled = enabled;
	}

	public void SetEnableSparkParticle(bool enabled) {
		if(enabled) {
			for(int i = 0; i < particleSparks.Count; ++i) {
				particleSparks[i].Play();
			}
		} else {
			for(int i = 0; i < particleSparks.Count; ++i) {
				particleSparks[i].Stop();
			}
		}
	}

	[SerializeField]
	GameObject tapScreenObject;

	bool endLogoAnimation;
	/// <summary>
	/// Called when the logo animation ends; it turns on the option handler that Start and Init
	/// turned off.
	/// </summary>
	public void OnEndLogoAnimation() {
		endLogoAnimation = true;
		optionHundler.enabled = true;
	}

	void UpdateTitle() {
		if(currentSceneId != SceneId.Title) {
			return;
		}
		if(titleMenu.activeSelf) {
			return;
		}
		// OK opens the menu only while buttonOpenMenu is enabled, which SetEnableOpenMenu
		// controls.
		if(buttonOpenMenu.enabled == true) {
			if(InputApp.isOKWithAll()) {
				Next();
			}
		}
	}
}
