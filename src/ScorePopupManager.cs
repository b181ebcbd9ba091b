/*
 * Shows short-lived popups at a screen point: CallObject picks a sprite for the type, reuses the
 * first inactive pooled ScorePopup or instantiates one under this transform, places it with
 * ScreenToCanvasPosition, and activates it so its enable handler starts the rise and fade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScorePopupManager : UIInputPosition {

    public enum SpriteType { PowerUp, Score1000 }
    [SerializeField] private ScorePopup prefab;
    [SerializeField] private Sprite spritePowerUp;
    [SerializeField] private Sprite spriteScore1000;
    private List<ScorePopup> listInstance;

    public void CallObject(SpriteType type, Vector3 posScreen) {
        Sprite sprite = GetSprite(type);
        // A type with no case, or an unassigned sprite, shows nothing.
        if(sprite == null) return;

        if(listInstance == null) listInstance = new List<ScorePopup>();
        for(int i = 0; i < listInstance.Count; i++) {
            if(!listInstance[i].gameObject.activeSelf) {
                listInstance[i].get_image.sprite = sprite;
                listInstance[i].get_image.SetNativeSize();
                Vector2 size = listInstance[i].get_image.rectTransform.sizeDelta;
                // SetNativeSize sets the size first and it is then halved, so a 64 by 32 sprite is
                // shown at 32 by 16.
                size.x = sprite.rect.width / 2;
                size.y = sprite.rect.height / 2;
                listInstance[i].get_image.rectTransform.sizeDelta = size;
                listInstance[i].trans.anchoredPosition = ScreenToCanvasPosition(posScreen);
                listInstance[i].gameObject.SetActive(true);
                return;
            }
        }
        // Reached only when every pooled popup is still active, so the pool grows by one.
        GameObject obj = Instantiate(prefab.gameObject);
        obj.transform.SetParent(this.transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.localEulerAngles = Vector3.zero;
        ScorePopup item = obj.GetComponent<ScorePopup>();
        item.get_image.sprite = sprite;
        item.get_image.SetNativeSize();
        // The position is set before SetActive, because enabling records the current anchored
        // position as the start of the rise.
        item.trans.anchoredPosition = ScreenToCanvasPosition(posScreen);
        obj.SetActive(true);
        listInstance.Add(item);
        Vector2 itemSize = item.get_image.rectTransform.sizeDelta;
        itemSize.x = sprite.rect.width / 2;
        itemSize.y = sprite.rect.height / 2;
        item.get_image.rectTransform.sizeDelta = itemSize;
    }

    private Sprite GetSprite(SpriteType type) {
        switch(type) {
            case SpriteType.PowerUp: return spritePowerUp;
            case SpriteType.Score1000: return spriteScore1000;
            default: break;
        }
        return null;
    }
}
