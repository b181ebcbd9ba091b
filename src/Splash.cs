/*
 * Shows a series of Image overlays one after another: each fades in, holds, sometimes waits for an
 * OK press, fades out, then pauses. OnEnable hides and clears every image and, when isEnablePlay
 * is set, calls Play, which starts the IESplash coroutine. The language in OptionSetting decides
 * which images are skipped. At the end the coroutine sets isEndFlag and invokes callBack, so other
 * code can either poll the flag or react to the event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class Splash : MonoBehaviour {
	[SerializeField]
	private Image[] splash;
	[SerializeField]
	private float startWaitTime = 1.0f;
	[SerializeField]
	private float endWaitTime = 1.0f;
	[SerializeField]
	private float splashTime = 2.0f;
	[SerializeField]
	private float splashFadeInTime = 2.0f;
	[SerializeField]
	private float splashFadeOutTime = 2.0f;
	private Color colorClear = new Color(1, 1, 1, 0);
	[SerializeField]
	private UnityEvent callBack;
	public bool isEnablePlay = true;
	public bool isEndFlag;
	private void OnEnable() {
		isEndFlag = false;
		for(int i = 0; i < splash.Length; ++i) {
			splash[i].color = colorClear;//最初は全部フェードアウトにしておきます
			splash[i].gameObject.SetActive(false);//最初は全部非表示にしておきます
		}
		//初期表示はCanvasGroupの透過率が0な可能性があるので
		//OnEnableで再生する場合もあります
		if(isEnablePlay) {
			Play();
		}
	}

	public void Play() {
		isEndFlag = false;
		StartCoroutine(IESplash());//このスクリプトの心臓部
	}

	IEnumerator IESplash() {
		//*************初期化************
		//プレイ開始までの待ち時間
		yield return new WaitForSeconds(startWaitTime);
		float timer = 0;
		// For any language other than Japanese, index 0 is skipped and index 4 replaces index 3;
		// for Japanese the loop stops before index 4. With five images, Japanese shows 0, 1, 2, 3
		// and the others show 1, 2, 4.
		for(int i = 0; i < splash.Length; ++i) {
			//言語ID
			if(OptionSetting.Instance.language != (int)NXNativePlugins.Language.JAPANESE && i == 0){
				i = 1;
				if(i >= splash.Length) {
					break;
				}
			}
			//言語ID
			if(OptionSetting.Instance.language != (int)NXNativePlugins.Language.JAPANESE && i == 3){
				i = 4;
				if(i >= splash.Length) {
					break;
				}
			}
			if(OptionSetting.Instance.language == (int)NXNativePlugins.Language.JAPANESE && i == 4) {
				break;
			}
			//このSplash画像を表示する
			splash[i].gameObject.SetActive(true);
			//******フェードインしていく******
			timer = 0;//タイマーを0にします
			//フェードインしていく時間
			if (0.0f < splashFadeInTime)
			{
				while(splashFadeInTime > timer) {
					splash[i].color = Color.Lerp(colorClear, Color.white, timer / splashFadeInTime);
					yield return null;//1フレーム待ち
					timer += Time.deltaTime;//1フレーム間の時間を足す
				}
			}
			splash[i].color = Color.white;
			//*********表示してるっちゃ********
			yield return new WaitForSeconds(splashTime);
			// Images 3 and 4 stay on screen after splashTime until player 1 or player 2 presses
			// OK, checked once per frame.
			if(i == 3 || i == 4){
				bool ok_flag = false;
				while(!ok_flag){
					if(InputEx.isDown(InputEx.Btn.OK, 1)) ok_flag = true;
					if(InputEx.isDown(InputEx.Btn.OK, 2)) ok_flag = true;
					yield return null;//1フレーム待ち
				}
			}
			//******フェードアウトしていく******
			timer = splashFadeOutTime;//上と同じ処理
			//フェードアウトしていく時間
			if(0.0f < splashFadeOutTime) {
				while(timer > 0) {
					splash[i].color = Color.Lerp(colorClear, Color.white, timer / splashFadeOutTime);
					yield return null;
					timer -= Time.deltaTime;//1フレーム前に足しているのと逆で、1フレーム前の時間を引きます
				}
			}
			splash[i].color = colorClear;
			splash[i].gameObject.SetActive(false);//画像を非表示にします
			//Splash画像と画像の間のインターバル
			yield return new WaitForSeconds(endWaitTime);
		}
		isEndFlag = true;
		if(callBack != null) {
			callBack.Invoke();
		}
	}
}
