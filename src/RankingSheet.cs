/*
 * Fills one ranking row from a record: three name sprites, one craft marker, the stage reached and
 * a zero-padded score, with every sprite looked up in the shared name sheet.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingSheet : MonoBehaviour {

    [SerializeField] Scriptableobject_NameSheet nameSheet;
    [SerializeField] Image name_1, name_2, name_3;
    [SerializeField] GameObject[] jiki;
    [SerializeField] Image stageNumber;
    [SerializeField] Image stageAll;
    [SerializeField] Image[] score;

    public void Set(RankingManager.Ranking.RankingData data){
        name_1.sprite = nameSheet.GetNameSplite(ref data.name_1);
        name_2.sprite = nameSheet.GetNameSplite(ref data.name_2);
        name_3.sprite = nameSheet.GetNameSplite(ref data.name_3);
        // All three markers are hidden first, so a record whose id is not one of the three listed
        // cases shows no marker; a listed id minus one is the index of the marker to show.
        jiki[0].SetActive(false);
        jiki[1].SetActive(false);
        jiki[2].SetActive(false);
        switch((PlayerInfo.selectIDs)data.jiki){
            case PlayerInfo.selectIDs.apache:
            case PlayerInfo.selectIDs.comanche:
            case PlayerInfo.selectIDs.hokum:
                jiki[data.jiki - 1].SetActive(true);
            break;
        }
        // A stage beyond the last one shows the all-stages image in place of a number.
        if (data.stage > PlayerInfo.allStageCount){
            stageNumber.gameObject.SetActive(false);
            stageAll.gameObject.SetActive(true);
        } else {
            stageNumber.gameObject.SetActive(true);
            stageAll.gameObject.SetActive(false);
            stageNumber.sprite = nameSheet.GetNameSplite(ref data.stage);
        }
        // Scores are padded to at least eight digits, e.g. 1234 becomes "00001234", and each
        // character picks the sprite for one slot in score.
        var s = data.score.ToString().PadLeft(8, '0');
        for (int i = 0; i < s.Length; i++){
            score[i].sprite = nameSheet.GetNameSplite(s[i]);
        }
    }
}
