/*
 * Shows a paged manual whose pages sit side by side under one parent, and slides that parent left
 * by one page width per page using iTween. Update reads left and right input to move currentPage
 * within 0..maxPage-1, and ChangePage tweens the parent to the matching offset. LoadCoroutine
 * fills each panel Image with a sprite loaded asynchronously from Resources, and does nothing when
 * the requested language was the last one fully loaded. Enabling or disabling the object resets
 * the page and the parent's position to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuOptionManual : MonoBehaviour
{
    [SerializeField] private int maxPage = 4;
    /// <summary>
    /// Local distance between adjacent pages, so page n sits at x = -1280 * n. For example, page 2
    /// tweens to -2560.
    /// </summary>
    private float pageWidth = 1280.0f;
    [SerializeField] GameObject panelParent;
    [SerializeField] Image[] panels;

    private int currentPage;
    private Sprite[] splashSprites;

    // Use this for initialization
    void Start()
    {
        currentPage = 0;
    }

    void OnEnable()
    {
        currentPage = 0;
        panelParent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

    }

    string currentLanguage = "";
    string CurrentLanguage { get { return currentLanguage; } }


    public IEnumerator LoadCoroutine(string language)
    {
        // Returning early keeps the sprites already on screen when the requested language matches
        // the last completed load.
        if (language == CurrentLanguage) yield break;

        splashSprites = null;
        Resources.UnloadUnusedAssets();

        splashSprites = new Sprite[panels.Length];

        for (int i = 0; i < panels.Length; i++)
        {
            var request = Resources.LoadAsync<Sprite>(Localize.Instance.GetManualSpritePath(i + 1));
            // Polls once per frame until the load finishes, so the panels load one after another
            // rather than in parallel.
            while (!request.isDone) { yield return null; }

            splashSprites[i] = request.asset as Sprite;
            panels[i].sprite = splashSprites[i];
        }

        panelParent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        // Recorded only after every panel has loaded, so a coroutine stopped midway keeps the old
        // language and a later call loads everything again.
        currentLanguage = language;
    }

    void OnDisable()
    {
        iTween.Stop();
        panelParent.transform.localPosition = Vector3.zero;
    }


    // Update is called once per frame
    void Update()
    {
        // 右
        if (InputApp.isAllSelect(InputEx.Btn.RIGHT) == true)
        {
            // ページ送り
            if (currentPage < maxPage - 1)
            {
                currentPage++;
            }
            // Runs even when the page did not change at an edge, which restarts the tween toward
            // the same target.
            ChangePage();
        }

        // 左
        if (InputApp.isAllSelect(InputEx.Btn.LEFT) == true)
        {
            // ページ戻し
            if (currentPage > 0)
            {
                currentPage--;
            }
            ChangePage();
        }
    }

    private void ChangePage()
    {
        iTween.Stop();

        iTween.MoveTo(
            panelParent,
            iTween.Hash(
                "x", -pageWidth * currentPage,
                "time", 0.2f,
                "islocal", true,
                "ignoretimescale", true,
                "EaseType", iTween.EaseType.easeOutQuart
                )
            );
    }
}
