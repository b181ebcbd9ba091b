/*
 * Turns joystick and keyboard state into per-player button flags for two players, read through
 * static queries. Each frame Update sorts connected joysticks into types by name and clears each
 * player's held flags. A player claims a free pad by pressing any of its buttons. The held flags
 * are then filled from that pad's sticks and mapped buttons, with the player's keyboard keys from
 * SettingManager added on top. From the held flags it derives press edges and auto-repeat pulses.
 * Static arrays hold this state, so the queries need no reference, and they return false or zero
 * until the surviving instance has run Awake.
 */
using UnityEngine;

public class InputEx : MonoBehaviour
{
	/// <summary>
	/// Frame counts for auto-repeat: a pulse fires when the hold count equals the first or the
	/// second value, then whenever it is above the second and a multiple of the third.
	/// </summary>
	private readonly int repeatCnt1st = 1;

	private readonly int repeatCnt2nd = 30;

	private readonly int repeatCnt3rd = 12;

	/// <summary>
	/// Set by the first instance to run Awake; every static query treats null as no input.
	/// </summary>
	private static InputEx _instance = null;

	/// <summary>
	/// Per-player raw axis values, index 0 for the first player and 1 for the second; set 1 comes
	/// from the "s" axes and set 2 from the "j" axes.
	/// </summary>
	private static float[] axisH1 = null;

	private static float[] axisV1 = null;

	private static float[] axisH2 = null;

	private static float[] axisV2 = null;

	/// <summary>
	/// Held state from the previous frame, kept only to find press edges.
	/// </summary>
	private static bool[][] flgDirBack = null;

	/// <summary>
	/// Held state for the current frame, rebuilt in each Update from pad and keyboard.
	/// </summary>
	private static bool[][] flgDir = null;

	/// <summary>
	/// True only on the frame a button goes from released to held.
	/// </summary>
	private static bool[][] flgDirDown = null;

	/// <summary>
	/// True only on frames where the repeat schedule fires.
	/// </summary>
	private static bool[][] flgDirRepeat = null;

	/// <summary>
	/// Frames each button has been held, reset to 0 on release.
	/// </summary>
	private static int[][] inputCnt = null;

	/// <summary>
	/// Static flag that decides which queries answer: while it is set, the plain queries return
	/// false and only the Pause variants report input.
	/// </summary>
	private static bool _flgPause = false;

	/// <summary>
	/// Slot index plus one of the pad bound to each player; 0 means no pad is bound, which is why
	/// slot 0 is stored as 1.
	/// </summary>
	private int joyId_1p;

	private int joyId_2p;

	/// <summary>
	/// KeyCode value of Button0 on the bound joystick; button offsets from SettingManager are added
	/// to it.
	/// </summary>
	private int joyKey_1p;

	private int joyKey_2p;

	public static InputEx instance
	{ 
		get 
		{
			return _instance;
		}
	}

	/// <summary>
	/// Player count that sizes the arrays in InitArrays, so a change after Awake doesn't resize
	/// them; only player indices 0 and 1 receive pad input.
	/// </summary>
	public static int maxController = 2;

	/// <summary>
	/// Type of each of the 8 joystick slots, from name matching: 0 for no pad, 2 for a name
	/// containing "Wireless", 1 for any other nonempty name.
	/// </summary>
	public static int[] controllerNames_main = new int[8];

	/// <summary>
	/// Keeps the first instance across scene loads and destroys the GameObject of any later one, so
	/// the static arrays are built once by the surviving instance.
	/// </summary>
	private void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
			InitArrays();
		}
	}

	/// <summary>
	/// Called from Awake together with setting instance, so the static accessors find the arrays
	/// built as soon as they find instance set, even from another script's Start.
	/// </summary>
	private void InitArrays()
	{
		axisH1 = new float[maxController];
		axisV1 = new float[maxController];
		axisH2 = new float[maxController];
		axisV2 = new float[maxController];
		flgDirBack = new bool[maxController][];
		flgDir = new bool[maxController][];
		flgDirDown = new bool[maxController][];
		flgDirRepeat = new bool[maxController][];
		inputCnt = new int[maxController][];
		for (int i = 0; i < maxController; i++)
		{
			axisH1[i] = 0f;
			axisV1[i] = 0f;
			axisH2[i] = 0f;
			axisV2[i] = 0f;
			// One slot per logical button.
			flgDirBack[i] = new bool[(int)Btn.NUM];
			flgDir[i] = new bool[(int)Btn.NUM];
			flgDirDown[i] = new bool[(int)Btn.NUM];
			flgDirRepeat[i] = new bool[(int)Btn.NUM];
			inputCnt[i] = new int[(int)Btn.NUM];
			for (int j = 0; j < (int)Btn.NUM; j++)
			{
				flgDirBack[i][j] = false;
				flgDir[i][j] = false;
				flgDirDown[i][j] = false;
				flgDirRepeat[i][j] = false;
				inputCnt[i][j] = 0;
			}
		}
	}

	private void Update()
	{
		// Slots at or past the reported count keep the type set on an earlier frame; "Xbox" is
		// tested first, so a name containing both words gets type 1.
		string[] joystickNames = Input.GetJoystickNames();
		for (int i = 0; i < joystickNames.Length; i++)
		{
			if (i >= 8)
			{
				break;
			}
			int matchIndex = joystickNames[i].IndexOf("Xbox", System.StringComparison.OrdinalIgnoreCase);
			if (0 <= matchIndex)
			{
				controllerNames_main[i] = 1;
				continue;
			}
			matchIndex = joystickNames[i].IndexOf("Wireless", System.StringComparison.OrdinalIgnoreCase);
			if (0 <= matchIndex)
			{
				controllerNames_main[i] = 2;
			}
			else if ("" != joystickNames[i])
			{
				controllerNames_main[i] = 1;
			}
			else
			{
				controllerNames_main[i] = 0;
			}
		}

		// Logs the numeric KeyCode of each key held this frame, scanning values 0 to 509.
		for (int key = 0; key < 510; key++)
		{
			if (Input.GetKey((KeyCode)key))
			{
				Debug.Log("key id : " + key);
			}
		}
		// Per player the flags are cleared first, then pads and keyboard set them, then edges and
		// repeats are taken from the result. Player 0 runs first, so a press on a free pad binds
		// it to player 0 whenever player 0 has none; player 1 gets a pad only if player 0 has none
		// yet or already holds another.
		for (int player = 0; player < maxController; player++)
		{
			UpdateKeyOff(player);
			for (int slot = 0; slot < 8; slot++)
			{
				// An empty slot unbinds whichever player held that pad, so the next press on any
				// pad can bind that player again.
				if (controllerNames_main[slot] == 0)
				{
					UpdateUSBOff(player, slot);
					continue;
				}
				if (player == 0)
				{
					UpdateUSBPad1P(slot, controllerNames_main[slot]);
				}
				if (1 == player)
				{
					UpdateUSBPad2P(slot, controllerNames_main[slot]);
				}
			}
			// Keyboard runs after the pads and only sets flags to true, so a key and a pad button
			// for the same Btn combine as OR.
			UpdateUSBKeybord(player);
			for (int button = 0; button < (int)Btn.NUM; button++)
			{
				// Press edge: true only when held now and not held on the previous frame.
				flgDirDown[player][button] = !flgDirBack[player][button] && flgDir[player][button];
				flgDirBack[player][button] = flgDir[player][button];
				bool repeat = false;
				int holdCount = inputCnt[player][button];
				// On the first held frame holdCount reads 0, so no repeat fires then; the first
				// pulse comes on the second held frame, one frame after isDown turned true.
				if (flgDir[player][button])
				{
					// Example: held on frames 1..n gives holdCount values 1, 30, 36, 48, 60..., so
					// repeat fires on those; 36 is the first multiple of 12 above 30, so the third
					// repeat comes 6 frames after the second, not 12.
					if (holdCount == repeatCnt1st)
					{
						repeat = true;
					}
					else if (holdCount == repeatCnt2nd)
					{
						repeat = true;
					}
					if (holdCount > repeatCnt2nd && holdCount % repeatCnt3rd == 0)
					{
						repeat = true;
					}
					holdCount++;
				}
				else
				{
					// Release resets the count, so the next press starts the schedule over.
					holdCount = 0;
				}
				flgDirRepeat[player][button] = repeat;
				inputCnt[player][button] = holdCount;
			}
		}
	}

	/// <summary>
	/// Clears one player's held flags before any source runs, so a button released since the last
	/// frame reads as not held.
	/// </summary>
	private void UpdateKeyOff(int select)
	{
		for (int i = 0; i < (int)Btn.NUM; i++)
		{
			flgDir[select][i] = false;
		}
	}

	/// <summary>
	/// Resets id and button base to 0 only for the player whose bound pad was in this slot; the
	/// other player's binding is untouched.
	/// </summary>
	private void UpdateUSBOff(int select, int con_id)
	{
		if (select == 0)
		{
			if (con_id + 1 == joyId_1p)
			{
				joyId_1p = 0;
				joyKey_1p = 0;
			}
		}
		else if (1 == select && con_id + 1 == joyId_2p)
		{
			joyId_2p = 0;
			joyKey_2p = 0;
		}
	}

	/// <summary>
	/// Binds player 0 to this slot when player 0 has no pad, player 1 doesn't hold the slot, and
	/// any of the slot's first 20 buttons is held. Called once per slot, so the first slot with a
	/// press wins and later slots skip the binding step.
	/// </summary>
	private void UpdateUSBPad1P(int con_id, int con_type)
	{
		if (joyId_1p == 0 && con_id + 1 != joyId_2p)
		{
			// Base is Button0 of the joystick in this slot; each unbound slot checked overwrites
			// it, and the value from the slot that binds is kept.
			if (con_id == 0)
			{
				joyKey_1p = (int)KeyCode.Joystick1Button0;
			}
			if (1 == con_id)
			{
				joyKey_1p = (int)KeyCode.Joystick2Button0;
			}
			if (2 == con_id)
			{
				joyKey_1p = (int)KeyCode.Joystick3Button0;
			}
			if (3 == con_id)
			{
				joyKey_1p = (int)KeyCode.Joystick4Button0;
			}
			if (4 == con_id)
			{
				joyKey_1p = (int)KeyCode.Joystick5Button0;
			}
			if (5 == con_id)
			{
				joyKey_1p = (int)KeyCode.Joystick6Button0;
			}
			if (6 == con_id)
			{
				joyKey_1p = (int)KeyCode.Joystick7Button0;
			}
			if (7 == con_id)
			{
				joyKey_1p = (int)KeyCode.Joystick8Button0;
			}
			// Relies on each joystick's Button0 to Button19 codes being consecutive, so base plus
			// i is button i of that pad.
			for (int i = 0; i < 20; i++)
			{
				if (Input.GetKey((KeyCode)(joyKey_1p + i)))
				{
					joyId_1p = con_id + 1;
					if (joyId_1p != joyId_2p)
					{
						break;
					}
					joyId_1p = 0;
				}
			}
		}
		// Axis names are built from the 1-based id, so the input manager must define
		// Horizontal_joyNs/j and Vertical_joyNs/j for N of 1 to 8. Only the bound pad's own slot
		// reads it, with that slot's type.
		if (joyId_1p == con_id + 1)
		{
			axisH1[0] = Input.GetAxis("Horizontal_joy" + joyId_1p + "s");
			axisV1[0] = Input.GetAxis("Vertical_joy" + joyId_1p + "s");
			axisH2[0] = Input.GetAxis("Horizontal_joy" + joyId_1p + "j");
			axisV2[0] = Input.GetAxis("Vertical_joy" + joyId_1p + "j");
			// Deflection of at least 0.5 either way counts as a held direction; type 1 takes
			// either stick pair, type 2 only the "s" pair and its own button map from getJoyKeyPs.
			float threshold = 0.5f;
			if (1 == con_type)
			{
				flgDir[0][(int)Btn.UP] = axisV1[0] >= threshold || axisV2[0] >= threshold;
				flgDir[0][(int)Btn.DOWN] = axisV1[0] <= -threshold || axisV2[0] <= -threshold;
				flgDir[0][(int)Btn.LEFT] = axisH1[0] <= -threshold || axisH2[0] <= -threshold;
				flgDir[0][(int)Btn.RIGHT] = axisH1[0] >= threshold || axisH2[0] >= threshold;
				// Each button's offset from Button0 comes from SettingManager per player, so a
				// remap changes which pad button drives each Btn.
				flgDir[0][(int)Btn.RU] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKey(0, Btn.RU)));
				flgDir[0][(int)Btn.RR] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKey(0, Btn.RR)));
				flgDir[0][(int)Btn.RD] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKey(0, Btn.RD)));
				flgDir[0][(int)Btn.RL] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKey(0, Btn.RL)));
				flgDir[0][(int)Btn.LB] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKey(0, Btn.LB)));
				flgDir[0][(int)Btn.RB] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKey(0, Btn.RB)));
				flgDir[0][(int)Btn.LT] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKey(0, Btn.LT)));
				flgDir[0][(int)Btn.RT] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKey(0, Btn.RT)));
				flgDir[0][(int)Btn.OK] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKey(0, Btn.OK)));
				// MENU_OK has no mapping of its own and copies OK.
				flgDir[0][(int)Btn.MENU_OK] = flgDir[0][(int)Btn.OK];
				flgDir[0][(int)Btn.CANCEL] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKey(0, Btn.CANCEL)));
				flgDir[0][(int)Btn.START] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKey(0, Btn.START)));
			}
			if (2 == con_type)
			{
				flgDir[0][(int)Btn.UP] = axisV1[0] >= threshold;
				flgDir[0][(int)Btn.DOWN] = axisV1[0] <= -threshold;
				flgDir[0][(int)Btn.LEFT] = axisH1[0] <= -threshold;
				flgDir[0][(int)Btn.RIGHT] = axisH1[0] >= threshold;
				flgDir[0][(int)Btn.RU] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKeyPs(0, Btn.RU)));
				flgDir[0][(int)Btn.RR] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKeyPs(0, Btn.RR)));
				flgDir[0][(int)Btn.RD] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKeyPs(0, Btn.RD)));
				flgDir[0][(int)Btn.RL] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKeyPs(0, Btn.RL)));
				flgDir[0][(int)Btn.LB] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKeyPs(0, Btn.LB)));
				flgDir[0][(int)Btn.RB] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKeyPs(0, Btn.RB)));
				flgDir[0][(int)Btn.LT] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKeyPs(0, Btn.LT)));
				flgDir[0][(int)Btn.RT] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKeyPs(0, Btn.RT)));
				flgDir[0][(int)Btn.OK] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKeyPs(0, Btn.OK)));
				flgDir[0][(int)Btn.MENU_OK] = flgDir[0][(int)Btn.OK];
				flgDir[0][(int)Btn.CANCEL] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKeyPs(0, Btn.CANCEL)));
				flgDir[0][(int)Btn.START] = Input.GetKey((KeyCode)(joyKey_1p + SettingManager.getJoyKeyPs(0, Btn.START)));
			}
		}
	}

	/// <summary>
	/// Same steps as UpdateUSBPad1P for player 1: it binds joyId_2p, refuses the slot player 0
	/// holds and writes index 1.
	/// </summary>
	private void UpdateUSBPad2P(int con_id, int con_type)
	{
		if (joyId_2p == 0 && con_id + 1 != joyId_1p)
		{
			if (con_id == 0)
			{
				joyKey_2p = (int)KeyCode.Joystick1Button0;
			}
			if (1 == con_id)
			{
				joyKey_2p = (int)KeyCode.Joystick2Button0;
			}
			if (2 == con_id)
			{
				joyKey_2p = (int)KeyCode.Joystick3Button0;
			}
			if (3 == con_id)
			{
				joyKey_2p = (int)KeyCode.Joystick4Button0;
			}
			if (4 == con_id)
			{
				joyKey_2p = (int)KeyCode.Joystick5Button0;
			}
			if (5 == con_id)
			{
				joyKey_2p = (int)KeyCode.Joystick6Button0;
			}
			if (6 == con_id)
			{
				joyKey_2p = (int)KeyCode.Joystick7Button0;
			}
			if (7 == con_id)
			{
				joyKey_2p = (int)KeyCode.Joystick8Button0;
			}
			for (int i = 0; i < 20; i++)
			{
				if (Input.GetKey((KeyCode)(joyKey_2p + i)))
				{
					joyId_2p = con_id + 1;
					if (joyId_2p != joyId_1p)
					{
						break;
					}
					joyId_2p = 0;
				}
			}
		}
		if (joyId_2p == con_id + 1)
		{
			axisH1[1] = Input.GetAxis("Horizontal_joy" + joyId_2p + "s");
			axisV1[1] = Input.GetAxis("Vertical_joy" + joyId_2p + "s");
			axisH2[1] = Input.GetAxis("Horizontal_joy" + joyId_2p + "j");
			axisV2[1] = Input.GetAxis("Vertical_joy" + joyId_2p + "j");
			float threshold = 0.5f;
			if (1 == con_type)
			{
				flgDir[1][(int)Btn.UP] = axisV1[1] >= threshold || axisV2[1] >= threshold;
				flgDir[1][(int)Btn.DOWN] = axisV1[1] <= -threshold || axisV2[1] <= -threshold;
				flgDir[1][(int)Btn.LEFT] = axisH1[1] <= -threshold || axisH2[1] <= -threshold;
				flgDir[1][(int)Btn.RIGHT] = axisH1[1] >= threshold || axisH2[1] >= threshold;
				flgDir[1][(int)Btn.RU] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKey(1, Btn.RU)));
				flgDir[1][(int)Btn.RR] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKey(1, Btn.RR)));
				flgDir[1][(int)Btn.RD] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKey(1, Btn.RD)));
				flgDir[1][(int)Btn.RL] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKey(1, Btn.RL)));
				flgDir[1][(int)Btn.LB] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKey(1, Btn.LB)));
				flgDir[1][(int)Btn.RB] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKey(1, Btn.RB)));
				flgDir[1][(int)Btn.LT] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKey(1, Btn.LT)));
				flgDir[1][(int)Btn.RT] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKey(1, Btn.RT)));
				flgDir[1][(int)Btn.OK] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKey(1, Btn.OK)));
				flgDir[1][(int)Btn.MENU_OK] = flgDir[1][(int)Btn.OK];
				flgDir[1][(int)Btn.CANCEL] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKey(1, Btn.CANCEL)));
				flgDir[1][(int)Btn.START] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKey(1, Btn.START)));
			}
			if (2 == con_type)
			{
				flgDir[1][(int)Btn.UP] = axisV1[1] >= threshold;
				flgDir[1][(int)Btn.DOWN] = axisV1[1] <= -threshold;
				flgDir[1][(int)Btn.LEFT] = axisH1[1] <= -threshold;
				flgDir[1][(int)Btn.RIGHT] = axisH1[1] >= threshold;
				flgDir[1][(int)Btn.RU] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKeyPs(1, Btn.RU)));
				flgDir[1][(int)Btn.RR] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKeyPs(1, Btn.RR)));
				flgDir[1][(int)Btn.RD] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKeyPs(1, Btn.RD)));
				flgDir[1][(int)Btn.RL] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKeyPs(1, Btn.RL)));
				flgDir[1][(int)Btn.LB] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKeyPs(1, Btn.LB)));
				flgDir[1][(int)Btn.RB] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKeyPs(1, Btn.RB)));
				flgDir[1][(int)Btn.LT] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKeyPs(1, Btn.LT)));
				flgDir[1][(int)Btn.RT] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKeyPs(1, Btn.RT)));
				flgDir[1][(int)Btn.OK] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKeyPs(1, Btn.OK)));
				flgDir[1][(int)Btn.MENU_OK] = flgDir[1][(int)Btn.OK];
				flgDir[1][(int)Btn.CANCEL] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKeyPs(1, Btn.CANCEL)));
				flgDir[1][(int)Btn.START] = Input.GetKey((KeyCode)(joyKey_2p + SettingManager.getJoyKeyPs(1, Btn.START)));
			}
		}
	}

	/// <summary>
	/// Reads SettingManager's key map for the given player and sets a flag only when its key is
	/// held, never clearing one; a select other than 0 or 1 changes nothing.
	/// </summary>
	private void UpdateUSBKeybord(int select)
	{
		if (select == 0)
		{
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.UP)))
			{
				flgDir[select][(int)Btn.UP] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.DOWN)))
			{
				flgDir[select][(int)Btn.DOWN] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.LEFT)))
			{
				flgDir[select][(int)Btn.LEFT] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.RIGHT)))
			{
				flgDir[select][(int)Btn.RIGHT] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.RU)))
			{
				flgDir[select][(int)Btn.RU] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.RR)))
			{
				flgDir[select][(int)Btn.RR] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.RD)))
			{
				flgDir[select][(int)Btn.RD] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.RL)))
			{
				flgDir[select][(int)Btn.RL] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.LB)))
			{
				flgDir[select][(int)Btn.LB] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.RB)))
			{
				flgDir[select][(int)Btn.RB] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.LT)))
			{
				flgDir[select][(int)Btn.LT] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.RT)))
			{
				flgDir[select][(int)Btn.RT] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.OK)))
			{
				flgDir[select][(int)Btn.OK] = true;
			}
			// Copied after OK has its final keyboard value, so MENU_OK is set by the pad's OK as
			// well as by the key.
			flgDir[select][(int)Btn.MENU_OK] = flgDir[select][(int)Btn.OK];
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.CANCEL)))
			{
				flgDir[select][(int)Btn.CANCEL] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.START)))
			{
				flgDir[select][(int)Btn.START] = true;
			}
		}
		else
		{
			if (1 != select)
			{
				return;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.UP)))
			{
				flgDir[select][(int)Btn.UP] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.DOWN)))
			{
				flgDir[select][(int)Btn.DOWN] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.LEFT)))
			{
				flgDir[select][(int)Btn.LEFT] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.RIGHT)))
			{
				flgDir[select][(int)Btn.RIGHT] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.RU)))
			{
				flgDir[select][(int)Btn.RU] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.RR)))
			{
				flgDir[select][(int)Btn.RR] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.RD)))
			{
				flgDir[select][(int)Btn.RD] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.RL)))
			{
				flgDir[select][(int)Btn.RL] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.LB)))
			{
				flgDir[select][(int)Btn.LB] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.RB)))
			{
				flgDir[select][(int)Btn.RB] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.LT)))
			{
				flgDir[select][(int)Btn.LT] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.RT)))
			{
				flgDir[select][(int)Btn.RT] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.OK)))
			{
				flgDir[select][(int)Btn.OK] = true;
			}
			flgDir[select][(int)Btn.MENU_OK] = flgDir[select][(int)Btn.OK];
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.CANCEL)))
			{
				flgDir[select][(int)Btn.CANCEL] = true;
			}
			if (Input.GetKey(SettingManager.getKeyCode(select, Btn.START)))
			{
				flgDir[select][(int)Btn.START] = true;
			}
		}
	}

	/// <summary>
	/// Held state of a button for player number select, counted from 1; values below 1 read player
	/// 1, and values above maxController are not clamped. Returns false while paused or before
	/// Awake.
	/// </summary>
	public static bool isEnter(Btn enumId, int select = 1)
	{
		if (isPause() || instance == null)
		{
			return false;
		}
		select--;
		if (select < 0)
		{
			select = 0;
		}
		return flgDir[select][(int)enumId];
	}

	/// <summary>
	/// Like isEnter, but true only on the frame the button was pressed.
	/// </summary>
	public static bool isDown(Btn enumId, int select = 1)
	{
		if (isPause() || instance == null)
		{
			return false;
		}
		select--;
		if (select < 0)
		{
			select = 0;
		}
		return flgDirDown[select][(int)enumId];
	}

	/// <summary>
	/// Like isEnter, but true only on frames the auto-repeat schedule fires.
	/// </summary>
	public static bool isRepeat(Btn enumId, int select = 1)
	{
		if (isPause() || instance == null)
		{
			return false;
		}
		select--;
		if (select < 0)
		{
			select = 0;
		}
		return flgDirRepeat[select][(int)enumId];
	}

	/// <summary>
	/// OK held state for a player counted from 1, with the same guards as isEnter.
	/// </summary>
	private static bool isOK(int select = 1)
	{
		if (isPause() || instance == null)
		{
			return false;
		}
		select--;
		if (select < 0)
		{
			select = 0;
		}
		return flgDir[select][(int)Btn.OK];
	}

	/// <summary>
	/// CANCEL held state for a player counted from 1, with the same guards as isEnter.
	/// </summary>
	private static bool isCancel(int select = 1)
	{
		if (isPause() || instance == null)
		{
			return false;
		}
		select--;
		if (select < 0)
		{
			select = 0;
		}
		return flgDir[select][(int)Btn.CANCEL];
	}

	/// <summary>
	/// Raw axis value for a player counted from 1; unlike the button queries it ignores pause and
	/// returns 0 only before Awake.
	/// </summary>
	public static float GetAxisH1(int select = 1)
	{
		if (instance == null)
		{
			return 0f;
		}
		select--;
		if (select < 0)
		{
			select = 0;
		}
		return axisH1[select];
	}

	public static float GetAxisV1(int select = 1)
	{
		if (instance == null)
		{
			return 0f;
		}
		select--;
		if (select < 0)
		{
			select = 0;
		}
		return axisV1[select];
	}

	public static float GetAxisH2(int select = 1)
	{
		if (instance == null)
		{
			return 0f;
		}
		select--;
		if (select < 0)
		{
			select = 0;
		}
		return axisH2[select];
	}

	public static float GetAxisV2(int select = 1)
	{
		if (instance == null)
		{
			return 0f;
		}
		select--;
		if (select < 0)
		{
			select = 0;
		}
		return axisV2[select];
	}

	/// <summary>
	/// Counterpart of isEnter that answers only while the pause flag is set and returns false
	/// otherwise.
	/// </summary>
	public static bool isEnterPause(Btn enumId, int select = 1)
	{
		if (!isPause() || instance == null)
		{
			return false;
		}
		select--;
		if (select < 0)
		{
			select = 0;
		}
		return flgDir[select][(int)enumId];
	}

	/// <summary>
	/// Press-edge query that answers only while paused.
	/// </summary>
	public static bool isDownPause(Btn enumId, int select = 1)
	{
		if (!isPause() || instance == null)
		{
			return false;
		}
		select--;
		if (select < 0)
		{
			select = 0;
		}
		return flgDirDown[select][(int)enumId];
	}

	/// <summary>
	/// Repeat query that answers only while paused.
	/// </summary>
	public static bool isRepeatPause(Btn enumId, int select = 1)
	{
		if (!isPause() || instance == null)
		{
			return false;
		}
		select--;
		if (select < 0)
		{
			select = 0;
		}
		return flgDirRepeat[select][(int)enumId];
	}

	/// <summary>
	/// OK held state that answers only while paused.
	/// </summary>
	private static bool isOKPause(int select = 1)
	{
		if (!isPause() || instance == null)
		{
			return false;
		}
		select--;
		if (select < 0)
		{
			select = 0;
		}
		return flgDir[select][(int)Btn.OK];
	}

	private static bool isCancelPause(int select = 1)
	{
		if (!isPause() || instance == null)
		{
			return false;
		}
		select--;
		if (select < 0)
		{
			select = 0;
		}
		return flgDir[select][(int)Btn.CANCEL];
	}

	/// <summary>
	/// Switches which query family reports input: the plain queries while false, the Pause variants
	/// while true.
	/// </summary>
	public static void SetPause(bool flgPause)
	{
		_flgPause = flgPause;
	}

	public static bool isPause()
	{
		return _flgPause;
	}

	/// <summary>
	/// Returns true for every select value; the argument is not read.
	/// </summary>
	public static bool isController(int select = 1)
	{
		return true;
	}

	public static bool isConnectController(int select = 1)
	{
        return true;
    }

	private struct BTNDATA
	{
		public KeyCode keyCode;

		public Btn btn;
	}

	/// <summary>
	/// NUM is the number of button slots and sizes the per-button arrays; FLIPPER shares value 5
	/// with OK, so it reads the same slot.
	/// </summary>
	public enum Btn
	{
		LEFT = 0,
		RIGHT = 1,
		UP = 2,
		DOWN = 3,
		MENU_OK = 4,
		OK = 5,
		CANCEL = 6,
		TOUCH = 7,
		SELECT = 8,
		START = 9,
		LB = 10,
		RB = 11,
		LT = 12,
		RT = 13,
		RL = 14,
		RR = 15,
		RU = 16,
		RD = 17,
		NUM = 18,
		FLIPPER = 5
	}
}
