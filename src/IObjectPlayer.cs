/*
 * Contract for the player: shot-key state plus callbacks for option loss, respawn, items,
 * continue, clear.
 */
using UnityEngine;
using CustomAssetBundle;
using shooting;

public interface IObjectPlayer
{
    bool isInputShotKey { get; }
    void OnDeleteOption(ObjectOption option);
    void Comeback(bool isAutoCharge = true);
    void GetItem(ITEM_PARAM item);
    void OnContinue();
    void OnStageClear();
}
