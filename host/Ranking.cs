using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The ranking screen (id 201): RankingManager with its ten result rows, the two background
/// scenes it switches between, the players' row marks, and the title's browser (ten rows and the
/// difficulty name). Also registers the ending screen and gives the name sheet's entries blank
/// sprites named after them.
/// </summary>
public static class RankingScreen
{
	public static void Register()
	{
		SceneManager.Register("ranking", BuildRanking);
		SceneManager.Register("ending", EndingScreen.Build);
		Scriptableobject_NameSheet sheet = Data<Scriptableobject_NameSheet>("Data/NAME_SHEET");
		for (int i = 0; i < sheet.dataList.Length; i++) sheet.dataList[i].sprite = Sprite(sheet.dataList[i].find);
	}

	static void BuildRanking()
	{
		GameObject root = Obj("RankingManager");
		RankingManager ranking = Add<RankingManager>(root);
		GameObject canvas = Ui<Canvas>("Canvas", root).gameObject;
		RankingSheet[] rows = Rows(canvas, "Row");
		GameObject[] scenes = new GameObject[2];
		for (int i = 0; i < scenes.Length; i++)
		{
			scenes[i] = Obj("RankingBG" + i, root, false);
			RankingAnim anim = Add<RankingAnim>(scenes[i]);
			Set(anim, "animName", "rankingBG", "anim", Animator(scenes[i], ("rankingBG", 5f, null)));
		}
		GameObject browser = Ui<Canvas>("MultRanking", root, false).gameObject;
		Add<SpriteTrace>(browser).isShowTrace = true;
		Set(ranking, "screenID", ScreenData.Screen.Ranking, "MainObj", new[] { canvas }, "sheetList", rows,
			"p1Selecter", Mark(canvas, "P1Selecter", rows), "p2Selecter", Mark(canvas, "P2Selecter", rows),
			"canvas", canvas, "image", Ui<Image>("Fade", canvas), "sceneObject", scenes, "inColor", Color.black, "outColor", new Color(0f, 0f, 0f, 0f),
			"multRankingCanvas", browser, "multRankingSheet", Rows(browser, "Entry"),
			"difficultyData", Data<Scriptableobject_Difficulty>("Data/DIFFICULTY"), "difficultyLabel", Label("Difficulty", browser));
	}

	/// <summary>Ten rows: name, ship, stage and eight score digits, with their open clip.</summary>
	static RankingSheet[] Rows(GameObject parent, string prefix)
	{
		Scriptableobject_NameSheet sheet = Data<Scriptableobject_NameSheet>("Data/NAME_SHEET");
		RankingSheet[] rows = new RankingSheet[10];
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i] = Ui<RankingSheet>(prefix + i, parent);
			GameObject row = rows[i].gameObject;
			row.transform.localPosition = new Vector3(0f, -40f * i, 0f);
			Animator(row, ("rankingSheet@open", 0.1f, null));
			Image[] names = Images(row, "Name", 3), score = Images(row, "Score", 8), ships = Images(row, "Ship", 3);
			string[] shipNames = { "apache", "comanche", "hokum" };
			for (int s = 0; s < ships.Length; s++) ships[s].sprite = Sprite(shipNames[s]);
			Image stage = Ui<Image>("Stage", row), all = Ui<Image>("StageAll", row);
			all.sprite = Sprite("ALL");
			Set(rows[i], "nameSheet", sheet, "name_1", names[0], "name_2", names[1], "name_3", names[2],
				"jiki", ships.Select(s => s.gameObject).ToArray(), "stageNumber", stage, "stageAll", all, "score", score);
			Add<SpriteTrace>(row).groups = new[] { names, new[] { stage, all }, score, ships };
		}
		return rows;
	}

	public static Image[] Images(GameObject parent, string prefix, int count)
	{
		Image[] images = new Image[count];
		for (int i = 0; i < count; i++) images[i] = Ui<Image>(prefix + i, parent);
		return images;
	}

	static CanvasGroup Mark(GameObject canvas, string name, RankingSheet[] rows)
	{
		CanvasGroup mark = Ui<CanvasGroup>(name, canvas);
		Add<MarkTrace>(mark.gameObject).rows = rows;
		return mark;
	}
}

/// <summary>
/// Nothing is drawn, so this writes a trace line when the sprites shown by its images change:
/// one word per group of images, a one-letter sprite as its letter, another as [NAME] (nothing
/// while an image has no sprite yet). With isShowTrace it also writes when its object is shown or
/// hidden.
/// </summary>
public class SpriteTrace : MonoBehaviour
{
	public Image[][] groups = new Image[0][];
	public bool isShowTrace;
	string last;

	void OnEnable()
	{
		if (isShowTrace) EngineTrace.Write("show", name);
	}

	void OnDisable()
	{
		if (isShowTrace) EngineTrace.Write("hide", name);
	}

	void LateUpdate()
	{
		string text = string.Join(" ", groups.Select(g => string.Concat(g.Where(i => i.enabled && i.gameObject.activeSelf)
			.Select(i => i.sprite == null ? "?" : i.sprite.name.Length == 1 ? i.sprite.name : "[" + i.sprite.name + "]"))));
		if (groups.Length == 0 || text == last || text.Contains("?")) return;
		last = text;
		EngineTrace.Write("sprites", name + ": " + text);
	}
}

/// <summary>Writes a trace line when a player's row mark (a CanvasGroup) shows on a row or hides after the first frame.</summary>
public class MarkTrace : MonoBehaviour
{
	public RankingSheet[] rows;
	string last;

	void LateUpdate()
	{
		float alpha = GetComponent<CanvasGroup>().alpha;
		RankingSheet row = rows.OrderBy(r => Vector3.Distance(r.transform.position, transform.position)).First();
		string text = alpha > 0f ? "on " + row.name : "off";
		if (text == last) return;
		bool first = last == null;
		last = text;
		if (!first) EngineTrace.Write("mark", name + ": " + text);
	}
}
