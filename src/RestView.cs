/*
 * Shows a rest count as icons: Init puts one sprite, picked by the selected id, on every image,
 * and SetRest shows only the first images up to the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestView : MonoBehaviour {

    [SerializeField] private Image[] image;
    [SerializeField] public Sprite spriteApache;
    [SerializeField] public Sprite spriteComanche;
    [SerializeField] public Sprite spriteHokum;

    public void Init(PlayerInfo.selectIDs id) {
        Sprite sprite = null;
        switch (id) {
            case PlayerInfo.selectIDs.apache: sprite = spriteApache; break;
            case PlayerInfo.selectIDs.comanche: sprite = spriteComanche; break;
            case PlayerInfo.selectIDs.hokum: sprite = spriteHokum; break;
        }
        if(sprite != null) {
            for(int i = 0; i < image.Length; i++) {
                image[i].sprite = sprite;
                image[i].SetNativeSize();
            }
        }
    }

    public void SetRest(int value) {
        for(int i = 0; i < image.Length; i++) {
            // With value 2 and three images, images 0 and 1 stay active and image 2 is hidden.
            image[i].gameObject.SetActive(i < value);
        }
    }
}
