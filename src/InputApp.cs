/*
 * Static input queries for game code, built over InputEx and the key assignments in OptionSetting.
 * Two private helpers, isBtnEnter and isBtnDown, translate a configured action such as Shot into
 * the physical pad buttons it is assigned to, choosing the first- or second-player assignment
 * table by the select argument. The public methods either go through that table (shot, marker,
 * option) or call InputEx directly for movement axes, menu buttons and controller state. Movement
 * values come back already multiplied by a small fixed scale, and the *All methods scan a range of
 * controller indexes instead of one.
 */
using UnityEngine;

public class InputApp
{
    // 移動量の調整用
    static float moveAxisScale
    {
        // Fixed multiplier for movement values, so a full axis deflection of 1.0 gives 0.005 from
        // GetPCMoveH or GetPCMoveV.
        get { return 0.005f; }
    }

    // 指定したインプットのON取得
    // select: 0=キーボード 1=パッド1 2=パッド2
    static bool isBtnEnter(int select, OptionSetting.KeyConfig conf)
    {
        // Stays false when OptionSetting has no instance or when select is outside 0 to 2, since
        // no case then matches.
        bool b = false;
        if (OptionSetting.Instance != null)
        {
            switch (select)
            {
            // Sources 0 and 1 both read the first-player assignments and differ only in the source
            // passed on to InputEx, while source 2 reads the second-player set.
            case 0:
            case 1:
                // Each check is independent and none resets b, so the result is true if any button
                // whose assignment equals conf is active; several assignments may name the same
                // action.
                if (OptionSetting.Instance.key1PA == conf && InputEx.isEnter(InputEx.Btn.RD, select)) b = true;
                if (OptionSetting.Instance.key1PB == conf && InputEx.isEnter(InputEx.Btn.RR, select)) b = true;
                if (OptionSetting.Instance.key1PX == conf && InputEx.isEnter(InputEx.Btn.RU, select)) b = true;
                if (OptionSetting.Instance.key1PY == conf && InputEx.isEnter(InputEx.Btn.RL, select)) b = true;
                // The L assignment is tested against both LB here and LT below, and R against both
                // RB and RT, so one setting covers both shoulder buttons on that side.
                if (OptionSetting.Instance.key1PL == conf && InputEx.isEnter(InputEx.Btn.LB, select)) b = true;
                if (OptionSetting.Instance.key1PR == conf && InputEx.isEnter(InputEx.Btn.RB, select)) b = true;
                if (OptionSetting.Instance.key1PL == conf && InputEx.isEnter(InputEx.Btn.LT, select)) b = true;
                if (OptionSetting.Instance.key1PR == conf && InputEx.isEnter(InputEx.Btn.RT, select)) b = true;
                break;
            case 2:
                if (OptionSetting.Instance.key2PA == conf && InputEx.isEnter(InputEx.Btn.RD, select)) b = true;
                if (OptionSetting.Instance.key2PB == conf && InputEx.isEnter(InputEx.Btn.RR, select)) b = true;
                if (OptionSetting.Instance.key2PX == conf && InputEx.isEnter(InputEx.Btn.RU, select)) b = true;
                if (OptionSetting.Instance.key2PY == conf && InputEx.isEnter(InputEx.Btn.RL, select)) b = true;
                if (OptionSetting.Instance.key2PL == conf && InputEx.isEnter(InputEx.Btn.LB, select)) b = true;
                if (OptionSetting.Instance.key2PR == conf && InputEx.isEnter(InputEx.Btn.RB, select)) b = true;
                if (OptionSetting.Instance.key2PL == conf && InputEx.isEnter(InputEx.Btn.LT, select)) b = true;
                if (OptionSetting.Instance.key2PR == conf && InputEx.isEnter(InputEx.Btn.RT, select)) b = true;
                break;
            }
        }
        return b;
    }

    // 指定したインプットのON取得（トリガー）
    // select: 0=キーボード 1=パッド1 2=パッド2
    static bool isBtnDown(int select, OptionSetting.KeyConfig conf)
    {
        // Same assignment table and button pairs as isBtnEnter, but each button is read through
        // InputEx.isDown instead of InputEx.isEnter.
        bool b = false;
        if (OptionSetting.Instance != null)
        {
            switch (select)
            {
            case 0:
            case 1:
                if (OptionSetting.Instance.key1PA == conf && InputEx.isDown(InputEx.Btn.RD, select)) b = true;
                if (OptionSetting.Instance.key1PB == conf && InputEx.isDown(InputEx.Btn.RR, select)) b = true;
                if (OptionSetting.Instance.key1PX == conf && InputEx.isDown(InputEx.Btn.RU, select)) b = true;
                if (OptionSetting.Instance.key1PY == conf && InputEx.isDown(InputEx.Btn.RL, select)) b = true;
                if (OptionSetting.Instance.key1PL == conf && InputEx.isDown(InputEx.Btn.LB, select)) b = true;
                if (OptionSetting.Instance.key1PR == conf && InputEx.isDown(InputEx.Btn.RB, select)) b = true;
                if (OptionSetting.Instance.key1PL == conf && InputEx.isDown(InputEx.Btn.LT, select)) b = true;
                if (OptionSetting.Instance.key1PR == conf && InputEx.isDown(InputEx.Btn.RT, select)) b = true;
                break;
            case 2:
                if (OptionSetting.Instance.key2PA == conf && InputEx.isDown(InputEx.Btn.RD, select)) b = true;
                if (OptionSetting.Instance.key2PB == conf && InputEx.isDown(InputEx.Btn.RR, select)) b = true;
                if (OptionSetting.Instance.key2PX == conf && InputEx.isDown(InputEx.Btn.RU, select)) b = true;
                if (OptionSetting.Instance.key2PY == conf && InputEx.isDown(InputEx.Btn.RL, select)) b = true;
                if (OptionSetting.Instance.key2PL == conf && InputEx.isDown(InputEx.Btn.LB, select)) b = true;
                if (OptionSetting.Instance.key2PR == conf && InputEx.isDown(InputEx.Btn.RB, select)) b = true;
                if (OptionSetting.Instance.key2PL == conf && InputEx.isDown(InputEx.Btn.LT, select)) b = true;
                if (OptionSetting.Instance.key2PR == conf && InputEx.isDown(InputEx.Btn.RT, select)) b = true;
                break;
            }
        }
        return b;
    }

    // 射撃
    // select: 0=キーボード 1=パッド1 2=パッド2
    public static bool isShot(int select = 1)
    {
		// Shot is read with isBtnEnter, whereas isOption below uses isBtnDown.
		if (isBtnEnter (select, OptionSetting.KeyConfig.Shot)) return true;
		return false;
    }
	
	// 回頭用マーカー操作
	public static bool isTurnMarker(int select = 1)
	{
		if (isBtnEnter (select, OptionSetting.KeyConfig.Marker)) return true;
		return false;
	}

    // オプション武器
    // select: 0=キーボード 1=パッド1 2=パッド2
    public static bool isOption(int select = 1)
    {
        if (isBtnDown(select, OptionSetting.KeyConfig.OptionAttack)) return true;

        return false;
    }

	//回頭の操作
	public static float GetTurnAxis(int select = 1)
	{
		float h = 0.0f;
		// The turn value is nonzero only while the Marker action is active; it reads the same
		// horizontal axis as GetPCMoveH, without scaling.
		if (isTurnMarker (select)) {
			h = InputEx.GetAxisH1 (select);
		}

		return h;
	}

    // WSADキーによる移動
    // 下請け
    public static float GetPCMoveH(int select = 1)
    {
        // The analog value is scaled first; when InputEx reports a usable controller, a held LEFT
        // or RIGHT overrides it with a full step, and RIGHT wins if both are held because it is
        // checked last. Example: axis 0.4 gives 0.002, but LEFT held gives -0.005.
        float h = InputEx.GetAxisH1(select) * moveAxisScale;
        if (isController(select))
        {
            if (InputEx.isEnter(InputEx.Btn.LEFT, select)) h = -1.0f * moveAxisScale;
            if (InputEx.isEnter(InputEx.Btn.RIGHT, select)) h = 1.0f * moveAxisScale;
        }

        return h;
    }

    // WASDキーによる移動
    // 下請け
    public static float GetPCMoveV(int select = 1)
    {
        float v = InputEx.GetAxisV1(select) * moveAxisScale;

        if (isController(select))
        {
            // Same override as GetPCMoveH; DOWN is checked after UP, so it wins when both are
            // held.
            if (InputEx.isEnter(InputEx.Btn.UP, select)) v = 1.0f * moveAxisScale;
            if (InputEx.isEnter(InputEx.Btn.DOWN, select)) v = -1.0f * moveAxisScale;
        }
        return v;
    }

	// 決定キー(Enter)が押された
    // 下請け
    public static bool isOK(int select = 1)
    {
        // Menu buttons bypass the OptionSetting assignments and go straight to InputEx.isDown with
        // the fixed OK button.
        return isSelect(InputEx.Btn.OK, select);
    }

	// 取消キー(ESC)が押された
    // 下請け
    public static bool isCancel(int select = 1)
    {
        return isSelect(InputEx.Btn.CANCEL, select);
    }

	// 指定したキーが押された
    // 下請け
    public static bool isSelect(InputEx.Btn btn, int select = 1)
    {
        return InputEx.isDown(btn, select);
    }

	// パッドが使能可能か
    public static bool isController(int select = 1)
    {
        return InputEx.isController(select);
    }

	// パッドが接続されているか
    public static bool isConnectController(int select = 1)
    {
        return InputEx.isConnectController(select);
    }

	// 指定したキーがいずれかの入力で押された
    // 下請け
    public static bool isAllSelect(InputEx.Btn btn)
    {
        bool b = false;

        // Queries sources 1 through maxController, so source 0 is not among them; the first hit
        // ends the loop.
        for (int i = 0; i < InputEx.maxController; i++)
        {
            if (InputEx.isDown(btn, i + 1))
            {
                b = true;
                break;
            }
        }
        return b;
    }

	// ENTERキーがいずれかの入力で押された
    public static bool isOKWithAll()
    {
        // Same as isOK, but for any controller index in that range.
        return InputApp.isAllSelect(InputEx.Btn.OK);
    }

	// 指定したキーがいずれかの入力で押された
    // 下請け
    public static bool isEnterWithAll(InputEx.Btn btn)
    {
        bool b = false;

        // Checks inputs 1 to maxController, as isAllSelect does.
        for (int i = 0; i < InputEx.maxController; i++)
        {
            if (InputEx.isEnter(btn, i + 1))
            {
                b = true;
                break;
            }
        }
        return b;
    }
}
