/*
 * Tests the player's ship in stage 1 in two ways: some tests start a separate host run with a
 * timed key script and check its log, and the rest boot the engine in this process once through
 * Ship() and drive it frame by frame. Ship() caches the Player1 it waits for, so those tests share
 * one stage and one set of PlayerInfo statics. Each of them sets the values it depends on, such as
 * shotLevel or p1_bomb, and removes the objects it adds. Play advances frames, Press holds a key,
 * and Field reads private fields through the type chain.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Jobs 5, 6, 17 and 18: the player's ship in the first stage.
public class ShipTests
{
	/// <summary>
	/// Lets reflection find instance fields whether they are public or private.
	/// </summary>
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static Player1 ship;

	/// <summary>Boots this process to the first stage with apache and waits until the ship is in play.</summary>
	static Player1 Ship()
	{
		// Unity's bool conversion is false for both null and a destroyed object, so a ship lost
		// with its scene is booted again rather than reused.
		if (ship) return ship;
		// A new temp folder for every boot keeps saves from other runs out of this stage.
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Application.dataPath = Application.persistentDataPath = dir;
		EngineLoop.Reset();
		// A boot earlier in this process (DataTests) leaves these statics behind.
		typeof(CustomAssetBundle.AB_Manager).GetField("_isEndInit", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		SaveUser.RankingData = "";
		Scenes.Register();
		UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.First);
		Play(6f);
		PlayerInfo.playChara_p1 = PlayerInfo.selectIDs.apache; // as the ship select screen leaves it
		PlayerInfo.NewStageList(new[] { "stage1" }, false, new string[0], false);
		ScreenManager.ChangeScreen(4);
		// Waits in steps of 0.1 s for the ship to exist and be in play. It gives up after 100
		// tries, about 10 s, and the failure message shows the program state.
		for (int i = 0; ObjectPlayer<Player1>.instance == null || !ObjectPlayer<Player1>.instance.isPlay; i++)
		{
			Assert.True(i < 100, Program.State());
			Play(0.1f);
		}
		ship = ObjectPlayer<Player1>.instance;
		ship.Invincible(float.MaxValue, false); // the stage's enemies are left to the stage tests
		return ship;
	}

	static void Play(float seconds)
	{
		// Runs enough frames to cover the time. Play(0f) runs no frame.
		for (float t = 0f; t < seconds; t += EngineLoop.FrameSeconds) EngineLoop.Frame();
	}

	static void Press(KeyCode key, float then = 0f, float held = 0f)
	{
		// The key is held for held plus one frame, so Press(KeyCode.Z) with no hold time still
		// gives exactly one frame down before the release and the `then` wait.
		Input.SetKey(key, true);
		Play(held + EngineLoop.FrameSeconds);
		Input.SetKey(key, false);
		Play(then);
	}

	static T Field<T>(object target, string name)
	{
		// Searches from the runtime type down through its base types with DeclaredOnly, which
		// finds private fields of a base class such as ObjectPlayer<Player1>. The most derived
		// match wins, and a wrong T fails in the cast.
		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(target);
		}
		throw new System.MissingFieldException(name);
	}

	static Transform Shots { get { return Field<Transform>(Object.FindObjectOfType<StageManager>(), "parentPlayerShot"); } }

	static int ShotsOfOneVolley()
	{
		// Counts the shots under the player-shot parent before one press of Z and after it; the
		// difference is the shots that press added.
		Play(1.5f);
		int before = Shots.GetComponentsInChildren<ObjectShot>().Length;
		Press(KeyCode.Z);
		return Shots.GetComponentsInChildren<ObjectShot>().Length - before;
	}

	static ObjectCharacter Target(Vector3 pos)
	{
		// An ObjectCharacter under the play field with a sphere collider of radius 3. The caller
		// destroys it when done.
		GameObject go = new GameObject("Target");
		go.transform.SetParent(PlayField.Instance.transform, false);
		go.transform.localPosition = pos;
		go.AddComponent<SphereCollider>().radius = 3f;
		return go.AddComponent<ObjectCharacter>();
	}

	[Fact]
	public void ShipShootsDownAStageEnemyAndItsScoreRises()
	{
		string output = HostRun.Run(26f, "6 X", "7.5 X", "11 X", "15.5 Z 2.5", "16.1 RightArrow 1.2", "17.5 X 1", "18.8 S", "18.9 UpArrow 0.5");
		Assert.Contains("anim: Model enters Comeback", output);
		Assert.Contains("audio: SoundManager plays ENEMY_EXPL", output);
		Assert.Contains("audio: SoundManager plays TURN_MAKER_VIEW", output);
		Assert.Contains("audio: SoundManager plays OPTION_ATK", output);
		Assert.Contains("shake: StageCamera starts (BGCamera on)", output); // the ship is shot down
		// The enemies' drops drift to the ship: an option energy and a power-up.
		Assert.Contains("audio: SoundManager plays ITEM_E_GET", output);
		Assert.Contains("audio: SoundManager plays ITEM_P_GET", output);
		Assert.Contains("sprites: Score: 00001000 ", output);
		Assert.Contains("p1_score=1000 ", output);
	}

	[Fact]
	public void PowerUpsRaiseTheShotLevelToItsCapAndThenPayScore()
	{
		Player1 p = Ship();
		// The shared ship may have been powered up by an earlier test, so its level is set back to
		// 0 first.
		typeof(ObjectPlayer<Player1>).GetField("shotLevel", Any).SetValue(p, 0);
		Assert.Equal(1, ShotsOfOneVolley());
		shooting.ITEM_PARAM power = ItemManager.itemData.setData[0];
		p.GetItem(power);
		p.GetItem(power);
		// The snapshot is taken before the third item, so the check shows that the item arriving
		// at the cap is paid out as score.
		int score = PlayerInfo.p1_score_notShotdown;
		p.GetItem(power);
		Assert.Equal(Common.DAT_PLAYER_POWLEVEL_MAX, Field<int>(p, "shotLevel"));
		Assert.Equal(score + power.score, PlayerInfo.p1_score_notShotdown);
		Assert.Equal(3 + 4, ShotsOfOneVolley()); // three main shots and the sub shot's four homing shots
	}

	[Fact]
	public void OptionAttackSpendsEnergyWaitsItsCoolTimeAndItsUnitsEndByShotCount()
	{
		Player1 p = Ship();
		Play(1.5f);
		// With 150 energy, one attack costs 100, leaving 50 and sending two units. A second press
		// during the cool time costs nothing, and once the units are gone the remaining 50 is too
		// little to send more.
		PlayerInfo.p1_bomb = 150;
		Press(KeyCode.S);
		Assert.Equal(50, PlayerInfo.p1_bomb);
		Assert.Equal(2, Object.FindObjectsOfType<ObjectOption>().Length);
		Press(KeyCode.S, 0.5f);
		Assert.Equal(50, PlayerInfo.p1_bomb); // cooling down
		Input.SetKey(KeyCode.Z, true);
		Play(0.5f);
		// Shows the units' shot count is partly spent after 0.5 s of holding Z; five more seconds
		// of shooting ends them.
		Assert.True(PlayerUI.P1_OptionBult > 0 && PlayerUI.P1_OptionBult < 30);
		Play(5f);
		Input.SetKey(KeyCode.Z, false);
		Assert.Empty(Object.FindObjectsOfType<ObjectOption>());
		Press(KeyCode.S);
		Assert.Equal(50, PlayerInfo.p1_bomb); // too little energy: nothing is sent
		Assert.Empty(Object.FindObjectsOfType<ObjectOption>());
	}

	[Fact]
	public void ComancheSendsItsStandingUnitAgainOnceTheFirstHasEnded()
	{
		// The unit stands 4 s; once it has ended (and the ship is back from a hit) the next one is sent.
		string output = HostRun.Run(22f, "6 X", "7.5 X", "10 RightArrow", "11 X", "15.1 S", "15.5 LeftArrow 1.0", "20.5 S", "21 S");
		// The run must log exactly two OPTION_ATK sounds.
		Assert.Equal(2, HostRun.Frames(output, "plays OPTION_ATK").Count);
	}

	[Fact]
	public void AStandingOptionUnitEndsByItsTimeLimit()
	{
		Player1 p = Ship();
		Scriptableobject_OptionAttack data = Resources.Load<Scriptableobject_OptionAttack>("Data/OPTION_DATA_COMANCHE");
		ObjectOption unit = ObjectPoolManager.GetObject(data.setData.prefab).GetComponent<ObjectOption>();
		unit.transform.SetParent(p.transform.parent, false);
		unit.Init(p, data, Shots);
		// Shows the unit ends between half a second before its limit and half a second after it.
		Play(data.setData.limit - 0.5f);
		Assert.True(unit.gameObject.activeSelf);
		Play(1f);
		Assert.False(unit.gameObject.activeSelf);
	}

	[Fact]
	public void HomingShotsChooseTheTargetNearestTheirHeading()
	{
		Ship();
		Vector3 at = new Vector3(60f, -40f, 0f);
		// The side target is about 21 units away (the root of 15² + 15²) and the target straight
		// ahead is 40 units away. With angle zero the shot still picks the farther one, so the
		// choice follows the heading and not the distance.
		ObjectCharacter aside = Target(at + new Vector3(15f, 15f, 0f)), ahead = Target(at + new Vector3(0f, 40f, 0f));
		Scriptableobject_Shot data = Resources.Load<Scriptableobject_Shot>("Data/SHOT_DATA_APACHE");
		ObjectShot_Homing shot = Object.Instantiate(data.setData[3].commons.prefab).GetComponent<ObjectShot_Homing>();
		shot.transform.SetParent(Shots, false);
		shot.pos = at;
		shot.angle = Vector3.zero;
		shot.Init(data.setData[3], false, ObjectShot.Parent.Player1, 0f);
		Play(0.15f);
		Assert.Same(ahead, Field<ObjectBase>(shot, "target"));
		// The stage is shared with later tests, so the targets are removed.
		Object.Destroy(aside.gameObject);
		Object.Destroy(ahead.gameObject);
	}

	[Fact]
	public void AnItemParkedOnACharacterAndPooledIsPickedUpWhenReused()
	{
		Player1 p = Ship();
		// A character going away sends the item parked on it back to the pool.
		ObjectItem parked = ObjectItem.CreateItemObject(PlayField.Instance.transform, p.transform.position + Vector3.up * 30f, shooting.ItemType.OptionEnergyS, Vector3.up);
		parked.SetDrawTerget(p);
		// Delete sends the item back to the pool while it is parked on the ship. The next
		// CreateItemObject must hand out that same instance and pick it up at the ship, raising
		// p1_bomb from 0.
		parked.Delete();
		PlayerInfo.p1_bomb = 0;
		Assert.Same(parked, ObjectItem.CreateItemObject(PlayField.Instance.transform, p.transform.position, shooting.ItemType.OptionEnergyS, Vector3.up));
		Play(0.2f);
		Assert.True(PlayerInfo.p1_bomb > 0);
	}

	[Fact]
	public void TheEndingReadsNoClearedStagesForPlayersWhoHaveClearedNone()
	{
		Ship();
		PlayerInfo.playChara_p2 = PlayerInfo.selectIDs.comanche; // a second player has joined
		try
		{
			Assert.Empty(PlayerInfo.p1_clear_stage_list);
			Assert.Empty(PlayerInfo.p2_clear_stage_list);
		}
		finally { PlayerInfo.playChara_p2 = PlayerInfo.selectIDs.NONE; }
	}

	[Fact]
	public void AnEnemyOutsideTheScreenTakesNoDamage()
	{
		Ship();
		// At y 80 the target is off screen, so a hit leaves its life at 10. Moved to y 40 and
		// given 0.1 s, the same hit takes it to 9.
		ObjectCharacter target = Target(new Vector3(0f, 80f, 0f));
		Play(0.1f);
		target.HitShot(1f, ObjectShot.Parent.Player1);
		Assert.Equal(10f, Field<float>(target, "life"));
		target.pos = new Vector3(0f, 40f, 0f);
		Play(0.1f);
		target.HitShot(1f, ObjectShot.Parent.Player1);
		Assert.Equal(9f, Field<float>(target, "life"));
		Object.Destroy(target.gameObject);
	}

	[Fact]
	public void TheShipIsHeldInsideTheScreen()
	{
		Player1 p = Ship();
		// Holding left for 4 s and then down for 3 s drives the ship into the bottom-left corner.
		// Each axis must then lie between the player's scaled corner and one unit inside it.
		Press(KeyCode.LeftArrow, 0f, 4f);
		Press(KeyCode.DownArrow, 0f, 3f);
		Vector2 corner = CameraRect.Instance.posBL * CameraRect.ScaleBorder.Player;
		Assert.InRange(p.pos.x, corner.x - 0.01f, corner.x + 1f);
		Assert.InRange(p.pos.y, corner.y - 0.01f, corner.y + 1f);
	}
}
