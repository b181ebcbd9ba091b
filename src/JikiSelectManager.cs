using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 自機選択画面 (screen 3, jiki_select). The player who pressed start on the title
/// (PlayerInfo.isStartClickPlayer2) picks one of the three ships with left and right and confirms;
/// the first stage of the order is then entered through ScreenManager.ChangeScreen(4).
/// </summary>
public class JikiSelectManager : ScreenBase
{
    [SerializeField] Image jikiSelectImg;
    /// <summary> apache, comanche, hokum の順 </summary>
    [SerializeField] Sprite[] jikiSprites;

    PlayerInfo.selectIDs selectid = PlayerInfo.selectIDs.apache;
    bool isSelect;

    public override void Init()
    {
        selectid = PlayerInfo.selectIDs.apache;
        UpdateView();
        isSelect = true;
    }

    public override void Close()
    {
        isSelect = false;
    }

    void Update()
    {
        if (!isSelect)
        {
            return;
        }

        int player = PlayerInfo.isStartClickPlayer2 ? 2 : 1;
        if (InputApp.isSelect(InputEx.Btn.LEFT, player) || InputApp.isSelect(InputEx.Btn.RIGHT, player))
        {
            // apache と hokum の間で端から端へ回り込む
            selectid += InputApp.isSelect(InputEx.Btn.LEFT, player) ? -1 : 1;
            if (selectid < PlayerInfo.selectIDs.apache)
            {
                selectid = PlayerInfo.selectIDs.hokum;
            }
            if (selectid > PlayerInfo.selectIDs.hokum)
            {
                selectid = PlayerInfo.selectIDs.apache;
            }
            UpdateView();
            SoundManager.CallSE("CURSOR");
        }
        else if (InputApp.isOK(player))
        {
            // 押した側だけが出撃し、もう一方は PRESS START から参加する
            PlayerInfo.playChara_p1 = PlayerInfo.isStartClickPlayer2 ? PlayerInfo.selectIDs.NONE : selectid;
            PlayerInfo.playChara_p2 = PlayerInfo.isStartClickPlayer2 ? selectid : PlayerInfo.selectIDs.NONE;
            SoundManager.CallSE("CURSOR_SELECT");
            isSelect = !ScreenManager.ChangeScreen(ScreenData.Screen.Stage);
        }
    }

    void UpdateView()
    {
        jikiSelectImg.sprite = jikiSprites[(int)selectid - 1];
    }
}
