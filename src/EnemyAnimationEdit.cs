/*
 * Provides an on-screen debug panel for spawning enemies from stage data and watching their
 * playback. Awake loads the enemy shot data and the stage file named by FileID from Resources,
 * then sorts the enemy entries by spawnTime so that an index means a position in spawn order.
 * OnGUI draws the controls. Reload calls LoadFile, Spawn calls EnemySpawn with the typed index,
 * and SpawnFormation runs a coroutine that spawns consecutive entries spaced by their spawn-time
 * gaps. Update copies Seek and ElapsedTime from nowEnemy, when it is set, so that OnGUI can
 * display them.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Linq;

public class EnemyAnimationEdit : MonoBehaviour
{
    /// <summary>ファイル名</summary>
    [SerializeField]
    private string FileID = "SUBMERGENCE_CITY_01";
    /// <summary>
    /// Parsed as an index into the sorted stageEnemyData. If the text is not an integer, both spawn
    /// buttons do nothing.
    /// </summary>
    [SerializeField]
    private string EnemyID = "0";
    /// <summary>
    /// Parsed as the number of consecutive entries that SpawnFormation spawns.
    /// </summary>
    [SerializeField]
    private string FormationNum = "0";
    /// <summary>敵弾発射のデータ</summary>
    [SerializeField]
    private Scriptableobject_Shot enemyShotData = null;
    /// <summary>敵が出現する時に一緒に生成する親オブジェクト</summary>
    [SerializeField]
    private Transform EnemyParent;
    private ScriptableObject_StageEX stageData = null;
    EnemyParameter nowEnemy = null;

    float seek;
    float elapsedTime;

    /// <summary>
    /// 初期化処理
    /// </summary>
    void Awake()
    {
        enemyShotData = Resources.Load<Scriptableobject_Shot>("Data/SHOT_DATA_ENEMY");
        stageData = Resources.Load<ScriptableObject_StageEX>(string.Format("Data/Stage/STAGE_{0}", FileID));
        // The sorted list is assigned back onto the loaded asset. SpawnFormation relies on this
        // order so that each wait between entries is non-negative.
        stageData.stageEnemyData = stageData.stageEnemyData.OrderBy(data => data.spawnTime).ToList();
    }

    void Update()
    {
        if (nowEnemy != null)
        {
            seek = nowEnemy.Seek;
            elapsedTime = nowEnemy.ElapsedTime;
        }
    }
    /// <summary>
    /// The layout is drawn for a virtual 600x480 screen. For example, a 1200x960 window scales it
    /// by 2 on each axis.
    /// </summary>
    void OnGUI()
    {
        // スケール値を得る
        var scale = new Vector2(600, 480);

        // GUIの座標値の原点を中心にしてx,y方向にスケールする
        GUIUtility.ScaleAroundPivot(new Vector2(Screen.width / scale.x, Screen.height / scale.y), Vector2.zero);

        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        FileID = GUILayout.TextField(FileID);
        if(GUILayout.Button("Reload"))
        {
            LoadFile();
        }
        GUILayout.Space(15);
        EnemyID = GUILayout.TextField(EnemyID);
        int id;
        // The button is tested first, so TryParse runs only on the frame of the click.
        if(GUILayout.Button("Spawn") && int.TryParse(EnemyID, out id))
        {
            EnemySpawn(id);
        }
        GUILayout.Space(15);
        GUILayout.Label("Num");
        FormationNum = GUILayout.TextField(FormationNum);
        int count;
        // EnemyID is reused here as the first index of the formation.
        if(GUILayout.Button("SpawnFormation") && int.TryParse(EnemyID, out id) && int.TryParse(FormationNum, out count))
        {
            StartCoroutine(SpawnFormation(id, count));
        }
        GUILayout.EndVertical();
        GUILayout.Space(20);
        GUILayout.BeginVertical();
        GUILayout.Label("Seek");
        // The returned text is discarded, so this field only displays the value.
        GUILayout.TextField(seek.ToString());
        GUILayout.Space(15);
        GUILayout.Label("Time");
        GUILayout.TextField(elapsedTime.ToString());
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// If no stage asset matches FileID, the previous stageData stays in use and an error is
    /// logged.
    /// </summary>
    private void LoadFile()
    {
        ScriptableObject_StageEX data = Resources.Load<ScriptableObject_StageEX>(string.Format("Data/Stage/STAGE_{0}", FileID));
        if (data != null)
        {
            stageData = data;
            stageData.stageEnemyData = stageData.stageEnemyData.OrderBy(d => d.spawnTime).ToList();
        }
        else
        {
            Debug.LogError(string.Format("Not found stage data : STAGE_{0}", FileID));
        }
    }
    /// <summary>
    /// The id must be a valid index into stageEnemyData, otherwise the list indexer throws. A
    /// prefab without an EnemyParameter gets one added.
    /// </summary>
    void EnemySpawn(int id)
    {
        Stage.StageEnemyDataEX data = stageData.stageEnemyData[id];
        GameObject obj = Instantiate((Resources.Load("Prefab/Enemy/" + data.objectPrefab) as GameObject), EnemyParent);
        EnemyParameter parameter = obj.GetComponent<EnemyParameter>();
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        // The object stays inactive while it is positioned and initialised. It is activated and
        // Play is called only after Init.
        obj.SetActive(false);

        if (parameter == null)
        {
            parameter = obj.AddComponent<EnemyParameter>();
        }
        obj.transform.localScale = new Vector3(parameter.Scale, parameter.Scale, parameter.Scale);
        Stage.EnemyAnimationPattern pattern = GetEnemyAnimationPattern(data.animationPattern);

        // With a move curve, a new copy of the curve is placed under EnemyParent and shifted by
        // the entry's offset. Its distance cache is rebuilt after the move and the copy is handed
        // to Init. Without a curve, the enemy itself is placed at the offset.
        if (pattern.moveCurve != null)
        {
            BezierCurve curve = Instantiate(pattern.moveCurve);
            curve.transform.SetParent(EnemyParent, false);
            curve.transform.localPosition += data.offset;
            curve.UpdateDistanceCache();
            // shotID indexes the shot data's setData list and must be in range.
            parameter.Init(data, pattern, enemyShotData.setData[data.shotID], curve);
        }
        else
        {
            parameter.transform.localPosition = data.offset;
            parameter.Init(data, pattern, enemyShotData.setData[data.shotID]);
        }
        obj.SetActive(true);
        parameter.Play();
    }
    /// <summary>
    /// 指定された名前から<see cref="Stage.EnemyAnimationPattern"/>のデータを返す。存在しない場合,リストの一番最初が返される。
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    Stage.EnemyAnimationPattern GetEnemyAnimationPattern(string name)
    {
        // 移動経路がある場合のアニメーションパターンを探す
        if (stageData.pattern.list.Any(a => (a.moveCurve == null) ? false : a.moveCurve.name == name))
        {
            // A pattern whose move curve name matches wins over one whose animation name matches.
            // If neither matches, the first pattern is used, and First throws on an empty list.
            return stageData.pattern.list.First(a => (a.moveCurve == null) ? false : a.moveCurve.name == name);
        }
        // 移動経路がない場合のアニメーションパターンを探す
        return stageData.pattern.list.FirstOrDefault(a => (a.animation == null) ? false : a.animation.name == name) ?? stageData.pattern.list.First();
    }
    /// <summary>
    /// Spawns count consecutive entries from startId, waiting the spawnTime gap between each. With
    /// spawnTimes 1.0, 1.5 and 2.5, startId 0 and count 2, it spawns entry 0, waits 0.5, spawns
    /// entry 1, then still waits 1.0 before the loop ends. A count of zero spawns nothing.
    /// </summary>
    IEnumerator SpawnFormation(int startId, int count)
    {
        for (int i = 0; i < count; i++)
        {
            int id = startId + i;
            EnemySpawn(id);
            // Stops after spawning the last entry, because no next spawnTime exists to wait for.
            if (stageData.stageEnemyData.Count <= (id + 1))
            {
                yield break;
            }
            float waitTime = stageData.stageEnemyData[id + 1].spawnTime - stageData.stageEnemyData[id].spawnTime;
            yield return new WaitForSeconds(waitTime);
        }

    }
}
