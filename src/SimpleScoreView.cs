/*
 * Shows the player-one score once at start as digit images, with the lowest digit on
 * scoreSprite[0]; slots past the number's length show 0 when padding is on and are hidden
 * otherwise.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SimpleScoreView : MonoBehaviour {

    [SerializeField] private Image[] scoreSprite;
    [SerializeField] private Sprite[] numberSprites;
    [SerializeField] private bool isZeroPadding = true; // zero padding

    private void Start() {
        int value = PlayerInfo.p1_score;
        // Zero is handled on its own: with padding every slot shows 0, without it only the first
        // slot does.
        if(value == 0) {
            for(int i = 0; i < scoreSprite.Length; i++) {
                if(isZeroPadding) {
                    scoreSprite[i].enabled = true;
                    scoreSprite[i].sprite = numberSprites[0];
                } else {
                    if(i > 0) scoreSprite[i].enabled = false;
                    else {
                        scoreSprite[i].enabled = true;
                        scoreSprite[i].sprite = numberSprites[0];
                    }
                }
            }
            return;
        }
        // Reversed so that digits[i] lines up with scoreSprite[i]; 1230 becomes "0321".
        string digits = new string(value.ToString().Reverse().ToArray());
        for(int i = 0; i < scoreSprite.Length; i++) {
            // Digits beyond scoreSprite.Length are dropped, so 12345 on four slots shows 2345.
            if(digits.Length > i) {
                // The digit value indexes numberSprites directly, so the array needs sprites for 0
                // to 9 in that order.
                int digit = int.Parse(digits[i].ToString());
                if(digit > 0) {
                    scoreSprite[i].enabled = true;
                    scoreSprite[i].sprite = numberSprites[digit];
                } else {
                    scoreSprite[i].enabled = true;
                    scoreSprite[i].sprite = numberSprites[0];
                }
            } else {
                if(isZeroPadding) {
                    scoreSprite[i].enabled = true;
                    scoreSprite[i].sprite = numberSprites[0];
                } else {
                    if(i > 0) scoreSprite[i].enabled = false;
                    else {
                        scoreSprite[i].enabled = true;
                        scoreSprite[i].sprite = numberSprites[0];
                    }
                }
            }
        }
    }
}
