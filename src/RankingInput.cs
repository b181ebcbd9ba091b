/*
 * Drives the three-letter name entry for one player on the ranking screen. Init arms it, and the
 * caller then runs _Update each frame with the player flag until it returns true. Left and right
 * scroll the reel under the cursor, and OK moves the cursor on. Confirming the sheet's BACK entry
 * steps back, and confirming its END entry finishes early. Finishing calls Commit, which turns the
 * reel ids into name ids through the name sheet and records the score through RankingManager.
 * Clear blanks the slots and hides every cursor.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingInput : MonoBehaviour
{
    [SerializeField]
    private Scriptableobject_NameSheet nameSheet;

    [SerializeField]
    private Image name_1, name_2, name_3;

    [SerializeField]
    private GameObject cursor_1, cursor_2, cursor_3;

    /// <summary>
    /// Reel ids of the three slots. They are passed by reference on every sprite lookup, so the
    /// sheet call can change them as well as return the sprite.
    /// </summary>
    int name1_id = 99, name2_id = 99, name3_id = 99;
    /// <summary>
    /// Reel ids of the sheet's BACK, SPACE and END entries, looked up by name in Start and compared
    /// with the slot ids when OK is pressed.
    /// </summary>
    int backID,spaceID,endID;

    /// <summary>
    /// Alpha given to the slot under the cursor while it is being edited; the other slots are drawn
    /// at 1.
    /// </summary>
    float alpha = 1f;

    [SerializeField]
    private SELECT type;
    private bool isReverse;

    public bool isInput
    {
        get;set;
    }

    /// <summary>
    /// True from COMMIT onward, that is once the name is being submitted or has been submitted.
    /// </summary>
    public bool isCommit
    {
        get { return type == SELECT.COMMIT || type == SELECT.END; }
    }

    /// <summary>
    /// Declaration order matters because _Update compares against COMMIT and steps the value with
    /// += 1 and -= 1. NAME_1 to NAME_3 must stay consecutive and come before COMMIT.
    /// </summary>
    public enum SELECT
    {
        NONE,
        NAME_1,
        NAME_2,
        NAME_3,
        COMMIT,
        END,
    }

    // Start is called before the first frame update
    void Start()
    {
        backID = nameSheet.GetReelID("BACK");
        endID = nameSheet.GetReelID("END");
        spaceID = nameSheet.GetReelID("SPACE");
        isInput = false;
        // Clear runs after the special ids are known, so every slot starts as a space.
        Clear();
    }

    public void Init()
    {
        type = SELECT.NAME_1;
        // The first slot starts on reel entry 0, the other two on SPACE, and only the first cursor
        // is shown.
        name1_id = 0;
        name2_id = spaceID;
        name3_id = spaceID;
        alpha = 1f;
        isReverse = false;
        name_1.sprite = nameSheet.GetNameSpliteReel(ref name1_id);
        name_2.sprite = nameSheet.GetNameSpliteReel(ref name2_id);
        name_3.sprite = nameSheet.GetNameSpliteReel(ref name3_id);
        name_1.color = SetColor(name_1.color, alpha);
        name_2.color = SetColor(name_2.color, alpha);
        name_3.color = SetColor(name_3.color, alpha);
        isInput = false;

        cursor_1.SetActive(true);
        cursor_2.SetActive(false);
        cursor_3.SetActive(false);
    }

    public void Clear()
    {
        name1_id = spaceID;
        name2_id = spaceID;
        name3_id = spaceID;
        name_1.sprite = nameSheet.GetNameSpliteReel(ref name1_id);
        name_2.sprite = nameSheet.GetNameSpliteReel(ref name2_id);
        name_3.sprite = nameSheet.GetNameSpliteReel(ref name3_id);

        isInput = false;

        cursor_1.SetActive(false);
        cursor_2.SetActive(false);
        cursor_3.SetActive(false);
    }

    public bool _Update(float time, bool isPlayer2)
    {
        // The input helpers take 1 or 2 as the player number.
        int playerID = isPlayer2 ? 2 : 1;
        bool isStop = false;

        bool inputR = InputEx.isRepeat(InputEx.Btn.RIGHT, playerID);
        bool inputL = InputEx.isRepeat(InputEx.Btn.LEFT, playerID);
        bool inputOK = InputApp.isOK(playerID);

        // Set when any of the three inputs fired this frame, whether or not the current state uses
        // it.
        isInput = inputR || inputL || inputOK;

        if (inputOK)
        {
            // Covers NONE and the three letter slots, so OK is ignored once COMMIT or END is
            // reached. From NONE, a plain OK advances to NAME_1 without turning on a cursor.
            if (type < SELECT.COMMIT)
            {
                // Confirming BACK in any slot moves the cursor one slot left, staying put on
                // NAME_1. The BACK entry itself is turned into a space before the sprites are
                // redrawn.
                if (name1_id == backID || name2_id == backID  || name3_id == backID)
                {
                    if (type != SELECT.NAME_1)
                    {
                        type -= 1;
                    }
                    if (name1_id == backID)
                    {
                        name1_id = spaceID;
                    }

                    if (name2_id == backID)
                    {
                        name2_id = spaceID;
                    }

                    if (name3_id == backID)
                    {
                        name3_id = spaceID;
                    }

                    name_1.sprite = nameSheet.GetNameSpliteReel(ref name1_id, true);
                    name_2.sprite = nameSheet.GetNameSpliteReel(ref name2_id, true);
                    name_3.sprite = nameSheet.GetNameSpliteReel(ref name3_id, true);
                    switch (type)
                    {
                        case SELECT.NAME_1:
                            {
                                cursor_1.SetActive(true);
                                cursor_2.SetActive(false);
                                cursor_3.SetActive(false);
                            }
                            break;
                        case SELECT.NAME_2:
                            {
                                cursor_1.SetActive(false);
                                cursor_2.SetActive(true);
                                cursor_3.SetActive(false);
                            }
                            break;
                        case SELECT.NAME_3:
                            {
                                cursor_1.SetActive(false);
                                cursor_2.SetActive(false);
                                cursor_3.SetActive(true);
                            }
                            break;
                    }
                }
                else
                {
                    // Confirming END finishes at once. The END entry becomes a space and the state
                    // jumps to COMMIT, so the switch below commits whatever letters the slots
                    // hold.
                    if(name1_id == endID || name2_id == endID || name3_id == endID) {
                        if (name1_id == endID)
                        {
                            name1_id = spaceID;
                        }

                        if (name2_id == endID)
                        {
                            name2_id = spaceID;
                        }

                        if (name3_id == endID)
                        {
                            name3_id = spaceID;
                        }

                        name_1.sprite = nameSheet.GetNameSpliteReel(ref name1_id, true);
                        name_2.sprite = nameSheet.GetNameSpliteReel(ref name2_id, true);
                        name_3.sprite = nameSheet.GetNameSpliteReel(ref name3_id, true);
                        type = SELECT.COMMIT;
                    } else {
                        // A plain OK moves to the next slot. Moving past NAME_3 reaches COMMIT.
                        type += 1;
                    }

                    switch (type)
                    {
                        case SELECT.NAME_1:
                            {

                            }
                            break;
                        case SELECT.NAME_2:
                            {
                                // The new slot starts on the letter just chosen in the previous
                                // slot rather than on SPACE.
                                name2_id = name1_id;
                                name_2.sprite = nameSheet.GetNameSpliteReel(ref name2_id, true);
                                cursor_1.SetActive(false);
                                cursor_2.SetActive(true);
                                cursor_3.SetActive(false);
                            }
                            break;
                        case SELECT.NAME_3:
                            {
                                name3_id = name2_id;
                                name_3.sprite = nameSheet.GetNameSpliteReel(ref name3_id, true);
                                cursor_1.SetActive(false);
                                cursor_2.SetActive(false);
                                cursor_3.SetActive(true);
                            }
                            break;
                        case SELECT.COMMIT:
                            {
                                // Commit sets type to END, so the switch further down treats this
                                // same frame as stopped and _Update returns true.
                                Commit(isPlayer2);
                                cursor_1.SetActive(false);
                                cursor_2.SetActive(false);
                                cursor_3.SetActive(false);
                            }
                            break;
                    }
                }
            }
        }
        // Runs in the same frame as the OK handling above, so it acts on the state that handling
        // produced. A left or right press arriving with OK scrolls the slot just moved to.
        switch (type)
        {
            // Returning true tells the caller that entry is inactive or finished. All letters are
            // redrawn at full opacity.
            case SELECT.NONE:
            case SELECT.END:
                isStop = true;
                name_1.sprite = nameSheet.GetNameSpliteReel(ref name1_id, true);
                name_2.sprite = nameSheet.GetNameSpliteReel(ref name2_id, true);
                name_3.sprite = nameSheet.GetNameSpliteReel(ref name3_id, true);
                name_1.color = SetColor(name_1.color, 1f);
                name_2.color = SetColor(name_2.color, 1f);
                name_3.color = SetColor(name_3.color, 1f);
                break;
            case SELECT.NAME_1:
                if (inputR || inputL)
                {
                    if (inputR)
                    {
                        // Steps one reel entry. The id then goes through the by-reference lookup
                        // below, where the sheet may adjust it.
                        name1_id++;
                    }
                    else
                    {
                        name1_id--;
                    }
                    name_1.sprite = nameSheet.GetNameSpliteReel(ref name1_id,true);
                }
                // Only the slot being edited takes alpha; the other two are forced back to 1.
                name_1.color = SetColor(name_1.color, alpha);
                name_2.color = SetColor(name_2.color, 1f);
                name_3.color = SetColor(name_3.color, 1f);
                break;
            case SELECT.NAME_2:
                if (inputR || inputL)
                {
                    if (inputR)
                    {
                        name2_id++;
                    }
                    else
                    {
                        name2_id--;
                    }
                    name_2.sprite = nameSheet.GetNameSpliteReel(ref name2_id, true);
                }
                name_1.color = SetColor(name_1.color, 1f);
                name_2.color = SetColor(name_2.color, alpha);
                name_3.color = SetColor(name_3.color, 1f);
                break;
            case SELECT.NAME_3:
                if (inputR || inputL)
                {
                    if (inputR)
                    {
                        name3_id++;
                    }
                    else
                    {
                        name3_id--;
                    }
                    name_3.sprite = nameSheet.GetNameSpliteReel(ref name3_id, true);
                }
                name_1.color = SetColor(name_1.color, 1f);
                name_2.color = SetColor(name_2.color, 1f);
                name_3.color = SetColor(name_3.color, alpha);
                break;
        }

        return isStop;
    }

    /// <summary>
    /// Returns a changed copy because Color is a struct, so the caller must assign the result back
    /// to Image.color.
    /// </summary>
    public Color SetColor(Color c1, float _alpha)
    {
        c1.a = _alpha;
        return c1;
    }

    public void Commit(bool isPlayer2)
    {
        // When Commit is called from _Update, type is COMMIT here. NAME_1 only occurs when Commit
        // is called directly before any slot is confirmed. In that case the name becomes the reel
        // ids for "P", "S" and "I".
        if (type == SELECT.NAME_1)
        {
            name1_id = nameSheet.GetReelID("P");
            name2_id = nameSheet.GetReelID("S");
            name3_id = nameSheet.GetReelID("I");
        }
        // Equals maxStage * (stageLNumber - 1) + stageRNumber. With maxStage 5, left 2 and right
        // 3, stage is 8.
        int stage = PlayerInfo.maxStage * PlayerUI.stageLNumber - PlayerInfo.maxStage + PlayerUI.stageRNumber;
        // Reel ids are converted into the sheet's name ids, which are what the ranking table
        // stores.
        int nameNumber_1 = nameSheet.GetNameID(name1_id);
        int nameNumber_2 = nameSheet.GetNameID(name2_id);
        int nameNumber_3 = nameSheet.GetNameID(name3_id);

        cursor_1.SetActive(false);
        cursor_2.SetActive(false);
        cursor_3.SetActive(false);
        // Each player submits its own score and character; both use the current difficulty, and
        // the stage number computed above.
        if (isPlayer2)
        {
            RankingManager.UpdateRankingDataP2(PlayerInfo.difficulty, PlayerInfo.p2_score, (int)PlayerInfo.playChara_p2, stage, nameNumber_1, nameNumber_2, nameNumber_3);
        }
        else
        {
            RankingManager.UpdateRankingDataP1(PlayerInfo.difficulty, PlayerInfo.p1_score, (int)PlayerInfo.playChara_p1, stage, nameNumber_1, nameNumber_2, nameNumber_3);
        }

        // END keeps isCommit true and makes every later _Update report stopped until Init runs
        // again.
        type = SELECT.END;
    }

}
