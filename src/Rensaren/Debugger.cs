using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Rensaren {
	/// <summary>
	/// デバッグを視覚化するクラス
	/// </summary>
	public class Debugger : MonoBehaviour {

		/// <summary>
		/// ログを表示する種類
		/// </summary>
		public enum ViewLogType {
			/// <summary>
			/// 全てのログを表示
			/// </summary>
			ALL = 0,
			/// <summary>
			/// Logのみ表示
			/// </summary>
			WHITE = 1,
			/// <summary>
			/// Warningのみを表示
			/// </summary>
			YELLOW = 2,
			/// <summary>
			/// LogExceptionのみを表示
			/// </summary>
			RED = 3,

			/// <summary>
			/// Error through Exception give each LogType its own queue, beside the colour groups
			/// above. Each message lands in three queues: ALL, its colour group and its own type.
			/// </summary>
			Error = 4,
			Assert = 5,

			Warning = 6,
			Log = 7,
			Exception = 8,
		}

		// ==============================================
		// Singleton
		// ==============================================

		/// <summary>
		/// インスタンス
		/// </summary>
		private static Debugger _instance;

		/// <summary>
		/// インスタンス
		/// </summary>
		public static Debugger instance
		{
			// Set in Awake by the first Debugger to wake, cleared when that one is destroyed.
			get { return _instance; }
		}

		// ==============================================
		// debugger class
		// ==============================================

		/// <summary>
		/// リリースビルドでも動作する
		/// </summary>
		[HeaderAttribute("リリースビルドでも動作するか")]
		[SerializeField]
		bool isReleaseBuild = false;

		/// <summary>
		/// ビルドオプションは問題ないか (isDebugBuild && 上記の変数)
		/// </summary>
		private bool isOK = false;

		/// <summary>
		/// Cap on the entries kept in each queue. The log handler enforces it, not this attribute.
		/// </summary>
		[HeaderAttribute("表示を行うログの数")]
		[RangeAttribute(5f, 100f)]
		public uint iNumLog = 20;

		/// <summary>
		/// Picks the queue that Update copies into logLabel each frame.
		/// </summary>
		[SerializeField]
		public ViewLogType viewLogType = ViewLogType.Error;

		/// <summary>
		/// クリックされたか
		/// </summary>
		private bool isClick { get { return false; } }

		/// <summary>
		/// ビュー表示
		/// </summary>
		private bool _isView = false;

		/// <summary>
		/// ビュー表示のゲッター・セッター
		/// </summary>
		public bool isView {
			get { return this._isView; }
			// Showing activates both windows but leaves fullWindow at alpha 0, so only the mini
			// view is visible. Both CanvasGroups must be assigned, because Awake sets this to
			// false.
			set {
				if (value) {
					miniWindow.alpha = 1;
					fullWindow.alpha = 0;

					this.miniWindow.gameObject.SetActive(true);
					this.fullWindow.gameObject.SetActive(true);
				}
				else {
					this.miniWindow.gameObject.SetActive(false);
					this.fullWindow.gameObject.SetActive(false);
				}

				this._isView = value;
			}
		}

		/// <summary>
		/// ログを保存するディクショナリ
		/// </summary>
		private Dictionary<int, Queue> logQueue = null;

		/// <summary>
		/// Set by the log handler, which may run off the main thread; Update resets the scroll.
		/// </summary>
		private volatile bool isLogAdded = false;

		/// <summary>
		/// 稼働・・・？
		/// </summary>
		private void Awake() {
			// A later Debugger destroys only this component, not its GameObject as Singleton<T>
			// does.
			if (Debugger.instance == null) {
				_instance = this;

				// Debug builds always run. Release builds run only when isReleaseBuild is set.
				// Otherwise no callback is added, logQueue stays null and Update returns at once.
				if (Debug.isDebugBuild == false) {
					if (this.isReleaseBuild) {
						this.isOK = true;
					}
				}
				else {
					this.isOK = true;
				}

				this.selectMini = ViewSelectMini.Nothing;
				this.isView = false;

				if (this.isOK) {
					//ログコールバック初期化
					Application.logMessageReceivedThreaded += Application_logMessageReceivedThreaded;
					this.logQueue = new Dictionary<int, Queue>();
					// One queue per ViewLogType value, keyed by its int so the handler and Update
					// can index by cast. Synchronized, since the handler runs on any thread that
					// logs.
					foreach (var enumType in System.Enum.GetValues(typeof(ViewLogType))) {
						this.logQueue.Add((int)enumType, Queue.Synchronized(new Queue()));
					}

					//その他FPS初期化
					this.frameCount = 0;
					this.prevTime = 0.0f;
				}
			}
			else {
				Destroy(this);
			}
		}

		/// <summary>
		/// ログ検知発生
		/// </summary>
		/// <param name="condition">呼ばれたCondition</param>
		/// <param name="stackTrace">呼ばれたスタック</param>
		/// <param name="type">ログタイプ</param>
		private void Application_logMessageReceivedThreaded(string condition, string stackTrace, LogType type) {

			// アプリケーションがダメな場合処理をしない
			if (this.isOK == false) {
				return;
			}

			string stack = null;
			string color = null;
			// {0} is the colour, {1} the message and {2} the stack. It renders as
			// "<color=yellow>msg</color> <color=white>on stack</color>".
			string format = "<color={0}>{1}</color> <color=white>on {2}</color>";

			switch (type) {
				//warning
				case LogType.Warning:
					// Drops the first line of the stack trace. With no newline, IndexOf gives -1,
					// so Remove(0, 0) keeps it whole.
					stack = stackTrace.Remove(0, stackTrace.IndexOf("\n") + 1);
					color = "yellow";
					format = string.Format(format, color, condition, stack);

					this.logQueue[(int)ViewLogType.YELLOW].Enqueue(format);
					this.logQueue[(int)ViewLogType.Warning].Enqueue(format);

					break;

				//error or assert
				case LogType.Error:
				// Error and Assert share the RED group but keep separate type queues.
				case LogType.Assert:

					stack = stackTrace.Remove(0, stackTrace.IndexOf("\n") + 1);
					color = "red";
					format = string.Format(format, color, condition, stack);

					this.logQueue[(int)ViewLogType.RED].Enqueue(format);

					if (type == LogType.Error) {
						this.logQueue[(int)ViewLogType.Error].Enqueue(format);
					} else {
						this.logQueue[(int)ViewLogType.Assert].Enqueue(format);
					}
					break;

				//exception
				case LogType.Exception:

					// Exceptions keep the full stack trace.
					stack = stackTrace;
					color = "red";
					format = string.Format(format, color, condition, stack);

					this.logQueue[(int)ViewLogType.RED].Enqueue(format);
					this.logQueue[(int)ViewLogType.Exception].Enqueue(format);

					break;

				//log
				case LogType.Log:

					stack = "";
					color = "white";

					// Plain logs carry no stack and no "on" part.
					format = string.Format("<color={0}>{1}</color>", color, condition);
					
					this.logQueue[(int)ViewLogType.WHITE].Enqueue(format);
					this.logQueue[(int)ViewLogType.Log].Enqueue(format);

					break;
			}

			this.logQueue[(int)ViewLogType.ALL].Enqueue(format);

			// Each message adds at most one entry per queue, so dropping one keeps every queue at
			// iNumLog or fewer. With 20, the 21st warning evicts the oldest.
			foreach (var enumType in System.Enum.GetValues(typeof(ViewLogType))) {
				if (this.logQueue[(int)enumType].Count > this.iNumLog) {
					this.logQueue[(int)enumType].Dequeue();
				}
			}

			this.isLogAdded = true;
		}

		// Update is called once per frame
		void Update() {
			if (this.isOK == false) {
				return;
			}

			if (this.isClick) {
				//表示形態を変更したとき
				this.selectMini++;
				if ((int)this.selectMini > (int)ViewSelectMini.Nothing) {
					this.selectMini = ViewSelectMini.All;
				}

				if (this.selectMini == ViewSelectMini.All) {
					this.isView = true;
				}
				else if (this.selectMini == ViewSelectMini.Nothing) {
					this.isView = false;
				}

				bool log = false;
				bool fps = false;
				bool other = false;
				switch (this.selectMini) {
					case ViewSelectMini.All:
						log = true;
						fps = true;
						other = true;
						break;
					case ViewSelectMini.Other_FPS:
						log = false;
						fps = true;
						other = true;
						break;
					case ViewSelectMini.Other_LOG:
						log = true;
						fps = false;
						other = true;
						break;
					case ViewSelectMini.FPS_LOG:
						log = true;
						fps = true;
						other = false;
						break;
					case ViewSelectMini.Other:
						log = false;
						fps = false;
						other = true;
						break;
					case ViewSelectMini.FPS:
						log = false;
						fps = true;
						other = false;
						break;
					case ViewSelectMini.LOG:
						log = true;
						fps = false;
						other = false;
						break;
					case ViewSelectMini.Nothing:
						log = false;
						fps = false;
						other = false;
						break;
				}

				if (miniWindowLog != null) {
					for (int i = 0; i < miniWindowLog.Length; i++) {
						miniWindowLog[i].SetActive(log);
					}
				}
				if (miniWindowFPS != null) {
					for (int i = 0; i < miniWindowFPS.Length; i++) {
						miniWindowFPS[i].SetActive(fps);
					}
				}
				if (miniWindowOther != null) {
					for (int i = 0; i < miniWindowOther.Length; i++) {
						miniWindowOther[i].SetActive(other);
					}
				}
			}

			// Needs logScroll assigned whenever isOK is true, since every message sets the flag.
			if (this.isLogAdded) {
				this.isLogAdded = false;
				this.logScroll.verticalScrollbar.value = 0;
			}

			//ログ項目の更新
			if (this.logLabel != null) {
				// Rebuilt from scratch every frame, from a copy taken under the queue's lock. hasLine
				// puts the newline between entries, so there is none before the first line.
				this.logLabel.text = "";
				var enumarator = this.logQueue[(int)this.viewLogType].ToArray().GetEnumerator();
				bool hasLine = false;
				while (enumarator.MoveNext()) {
					if (hasLine) {
						this.logLabel.text += "\n";
					}
					this.logLabel.text += (string)enumarator.Current;
					hasLine = true;
				}
			}

			//その他FPS
			++this.frameCount;
			// Unscaled time, so timeScale has no effect. FPS is averaged over windows of at least
			// 0.5 s: 31 frames in 0.52 s shows 59.6.
			float time = Time.realtimeSinceStartup - this.prevTime;
			if (this.FPSLabel != null && time >= 0.5f) {
				this.FPSLabel.text = (this.frameCount / time).ToString();
				this.frameCount = 0;
				this.prevTime = Time.realtimeSinceStartup;
			}

			if (this.MAXFPSLabel != null) {
				int targetFrameRate = Application.targetFrameRate;
				// -1 means the platform default, which is displayed as 60.
				if (targetFrameRate == -1) {
					targetFrameRate = 60;
				}
				this.MAXFPSLabel.text = targetFrameRate.ToString();
			}

			// A change in the gen-0 collection count means a GC ran since the last frame. delta
			// becomes seconds between detected collections. collectAlloc keeps the previous
			// frame's reading, taken before the drop.
			int newGen0 = System.GC.CollectionCount(0);

			// check for memory collect.
			if (this.lastCollectNum != newGen0) {
				this.lastCollectNum = newGen0;
				this.delta = Time.realtimeSinceStartup - this.lastCollect;
				this.lastCollect = Time.realtimeSinceStartup;
				this.lastDeltaTime = Time.deltaTime;

				this.collectAlloc = this.allocMem;
			}

			// get alloc.
			this.allocMem = (int)System.GC.GetTotalMemory(false);

			// get peak alloc.
			this.peakAlloc = (this.allocMem > this.peakAlloc) ? this.allocMem : this.peakAlloc;

			// allocation rate.
			if (Time.realtimeSinceStartup - this.lastAllocSet > 0.3f) {
				// Sampled only after more than 0.3 s, so the rate is bytes gained per sample, not
				// per second. A negative diff, as after a GC, keeps the last rate. lastAllocSet
				// starts at -9999 so the first frame samples.
				int diff = this.allocMem - this.lastAllocMemory;
				this.lastAllocMemory = this.allocMem;
				this.lastAllocSet = Time.realtimeSinceStartup;

				if (diff >= 0) {
					this.allocRate = diff;
				}
			}

			if (this.currentAllocLabel != null) {
				// Bytes over 1,000,000, shown whole: 52,400,000 shows "52".
				this.currentAllocLabel.text = (this.allocMem / 1000000.0f).ToString("0");
			}

			if (this.peakAllocLabel != null) {
				this.peakAllocLabel.text = (this.peakAlloc / 1000000.0f).ToString("0");
			}
			if (this.peakLastAllocLabel != null) {
				this.peakLastAllocLabel.text = (this.collectAlloc / 1000000.0f).ToString("0");
			}

			if (this.allocationRateLabel != null) {
				this.allocationRateLabel.text = (this.allocRate / 1000000.0f).ToString("0.0");
			}

			if (this.collectionFreqLabel != null) {
				this.collectionFreqLabel.text = this.delta.ToString("0.00");
			}

			if (this.lastCollectLabel != null) {
				this.lastCollectLabel.text = this.lastDeltaTime.ToString("0.000");
			}
		}

		/// <summary>
		/// このオブジェクトを破壊するとき
		/// </summary>
		void OnDestroy() {
			//シングルトンで他のインスタンスが存在していない場合
			if (Debugger.instance == this) {
				Application.logMessageReceivedThreaded -= Application_logMessageReceivedThreaded;
				_instance = null;
			}
		}

		#region キャンバスの回転

		/// <summary>
		/// ポートレートに回転する
		/// </summary>
		public void RotatePortrait() {
			Debug.Log("rotate : Portrait");
			Screen.orientation = ScreenOrientation.Portrait;
			// Only portrait rotations update CameraPortrait.isUpsideDown. Landscape ones leave it
			// as it was.
			CameraPortrait.isUpsideDown = false;
		}

		/// <summary>
		/// 逆立ちポートレートに回転する
		/// </summary>
		public void RotatePortraitUpsideDown() {
			Debug.Log("rotate : PortraitUpsideDown");
			Screen.orientation = ScreenOrientation.PortraitUpsideDown;
			CameraPortrait.isUpsideDown = true;
		}

		/// <summary>
		/// ランドスケープモードに回転する
		/// </summary>
		public void RotateLandscape() {
			Debug.Log("rotate : Landscape");
			// In Unity, Landscape is the same value as LandscapeLeft.
			Screen.orientation = ScreenOrientation.Landscape;
		}

		/// <summary>
		/// 逆向きランドスケーポモードに回転する
		/// </summary>
		public void RotateLandscapeLeft() {
			Debug.Log("rotate : LandscapeLeft");
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}

		/// <summary>
		/// ランドスケーポモードに回転する
		/// </summary>
		public void RotateLandscapeRight() {
			Debug.Log("rotate : LandscapeRight");
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}

		#endregion

		/// <summary>
		/// MiniViewに表示するもの
		/// </summary>
		[System.Serializable]
		enum ViewSelectMini : int {
			/// <summary>
			/// すべて
			/// </summary>
			All,
			/// <summary>
			/// Other FPS
			/// </summary>
			Other_FPS,
			/// <summary>
			/// Other LOG
			/// </summary>
			Other_LOG,
			/// <summary>
			/// FPS LOG
			/// </summary>
			FPS_LOG,
			/// <summary>
			/// Other
			/// </summary>
			Other,
			/// <summary>
			/// FPS
			/// </summary>
			FPS,
			/// <summary>
			/// LOG
			/// </summary>
			LOG,
			/// <summary>
			/// 載ってるものは一つもありません
			/// </summary>
			Nothing
		};

		/// <summary>
		/// LastAllocの値を設定した最新の時間
		/// </summary>
		private float lastAllocSet = -9999;

		private int frameCount = 0;
		private float prevTime = 0.0f;

		private float lastCollect = 0;
		private float lastCollectNum = 0;
		private float delta = 0;
		private float lastDeltaTime = 0;
		private int allocRate = 0;
		private int lastAllocMemory = 0;
		private int allocMem = 0;
		private int collectAlloc = 0;
		private int peakAlloc = 0;

		//ビューモードの管理
		[SerializeField] CanvasGroup miniWindow = null;
		[SerializeField] CanvasGroup fullWindow = null;

		/// <summary>
		/// ログを表示するエリア
		/// </summary>
		[HeaderAttribute("MiniWindow")]
		[TooltipAttribute("ログ表示領域")]
		public Text logLabel = null;
		public ScrollRect logScroll = null;

		/// <summary>
		/// FPSを表示するエリア
		/// </summary>
		[TooltipAttribute("FPS")]
		public Text FPSLabel = null;
		public Text MAXFPSLabel = null;

		[TooltipAttribute("currentAlloc")]
		public Text currentAllocLabel = null;
		[TooltipAttribute("peakAlloc")]
		public Text peakAllocLabel = null;
		[TooltipAttribute("peakLastAlloc")]
		public Text peakLastAllocLabel = null;
		[TooltipAttribute("allocation rate")]
		public Text allocationRateLabel = null;
		[TooltipAttribute("collection freq")]
		public Text collectionFreqLabel = null;
		[TooltipAttribute("last collection")]
		public Text lastCollectLabel = null;

		[SerializeField] GameObject[] miniWindowLog = null;
		[SerializeField] GameObject[] miniWindowFPS = null;
		[SerializeField] GameObject[] miniWindowOther = null;

		/// <summary>
		/// MiniViewの表示状態
		/// </summary>
		[SerializeField] ViewSelectMini selectMini = ViewSelectMini.Nothing;
	}
}
