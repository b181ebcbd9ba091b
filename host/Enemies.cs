using System;
using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>
/// The enemies of the stages: one prefab per enemy class under "Prefab/Enemy/&lt;name&gt;" (an Animator
/// for the "EnemyMove" paths, a body, propeller and cannon parts as each class reads them), the
/// Bezier paths and the "EnemyMove" controllers of the stage data's patterns under
/// "Prefab/EnemyAnimation/&lt;name&gt;", the enemy bullet, and the stage cannons and map enemies that a
/// stage scene holds.
/// </summary>
public static class Enemies
{
	public static void Register()
	{
		GameObject bullet = EngineLoop.BuildAsset(() =>
		{
			GameObject go = Obj("EnemyBullet");
			Add<ObjectShot>(go);
			Add<SphereCollider>(go).isTrigger = true;
			States(go, 1f, true, "Fly");
			return go;
		});
		Resources.Register("Prefab/EnemyShot/Bullet", bullet);

		// Paths run from the top of the play field to below its bottom (x, y of each point).
		Curve("PathDown", 0, 70, 0, -70);
		Curve("PathLeft", -45, 70, -45, 10, 45, -70);
		Curve("PathRight", 45, 70, 45, 10, -45, -70);
		Curve("PathCross", -70, 40, 70, 0);
		Pattern("Hover", 4f);
		Pattern("HoverLong", 8f);

		Enemy<EnemyParameter>("Zako");
		Enemy<EnemyA10>("A10");
		Enemy<EnemyF16>("F16");
		Enemy<EnemyF117>("F117");
		Enemy<EnemySU35>("SU35");
		Enemy<EnemyHawkeye>("Hawkeye");
		Enemy<EnemyJSF>("JSF");
		Enemy<EnemyDOP>("DOP");
		Enemy<EnemySpider>("Spider");
		Enemy<EnemySt7MidZako02>("St7MidZako02");
		Enemy<EnemyAV8>("AV8");
		Enemy<EnemyWRotor>("WRotor", "Propeller");
		Enemy<EnemyOH6>("OH6", "Propeller");
		Enemy<EnemyTiger>("Tiger", "Propeller");
		Enemy<EnemyUH60>("UH60", "Propeller");
		Enemy<EnemyHind>("Hind", "Propeller", "Roter");
		Enemy<EnemyCH47>("CH47", "Propeller");
		Enemy<EnemyV22>("V22", "RendTree", "Propeller");
		Enemy<EnemyC17>("C17");
	}

	/// <summary>
	/// A stage scene's enemies: the stage cannons of the StageEnemy data (ids 1-6 in this order; the
	/// second St3CannonA stands near the players' start) and the map enemies, on section A's
	/// ground, and StageManager's enemy information holding them.
	/// </summary>
	public static void Build(StageManager stage, GameObject root)
	{
		GameObject ground = root.transform.Find("StageA").gameObject;
		StageEnemyParameter[] cannons =
		{
			Place<StageEnemyParameter>("Cannon", ground, -30f, 40f),
			Place<EnemySt2Cannon>("St2Cannon", ground, 30f, 40f),
			Place<EnemySt3CannonA>("St3CannonA", ground, 0f, 45f),
			Place<EnemySt3CannonA>("St3CannonNear", ground, -25f, -5f),
			Place<EnemySt3CannonB>("St3CannonB", ground, -40f, 20f),
			Place<EnemySt5Cannon>("St5Cannon", ground, 40f, 20f),
		};
		States(cannons[2].gameObject, 0.5f, false, "Idle", "OnShot");
		States(cannons[3].gameObject, 0.5f, false, "Idle", "OnShot");
		EnemyParameterMap[] map =
		{
			Place<EnemyParameterMap>("MapEnemy", ground, -20f, 30f),
			Place<EnemyTrainParent>("Train", ground, 20f, 30f),
			St7Cannon(ground, root.transform.Find("BulletArea").gameObject),
		};
		StageManager.EnemyInformation info = new StageManager.EnemyInformation();
		Set(info, "stageEnemyList", new List<StageEnemyParameter>(cannons), "mapEnemyList", new List<EnemyParameterMap>(map));
		Set(stage, "e_info", info);
	}

	/// <summary>The stage 7 cannon: its child opens and fires a ring of four from its turret.</summary>
	static EnemySt7Cannon St7Cannon(GameObject ground, GameObject bulletArea)
	{
		EnemySt7Cannon cannon = Place<EnemySt7Cannon>("St7Cannon", ground, 0f, 20f);
		EnemySt7CannonChild child = Add<EnemySt7CannonChild>(Obj("St7CannonChild", cannon.gameObject));
		BossTurret turret = Add<BossTurret>(child.gameObject);
		turret.bulletShot = new[] { child.gameObject };
		turret.data = new List<BossTurret.Data> { new BossTurret.Data { id = 1, isCircle = true, circleSpan = Seven(90f),
			shotNum = new[] { 1, 1, 1, 1, 1, 1, 1 }, shotSpan = Seven(0.5f), injectionTiming = Seven(0f) } };
		Set(child, "anim", States(child.gameObject, 0.3f, false, "close", "open"), "turret", turret,
			"shot", Data<Scriptableobject_Shot>("Data/SHOT_DATA_ENEMY"), "bulletArea", bulletArea);
		return Set(cannon, "child", child, "shotID", 0);
	}

	static float[] Seven(float value) { return new[] { value, value, value, value, value, value, value }; }

	static T Place<T>(string name, GameObject parent, float x, float y) where T : Component
	{
		GameObject go = Obj(name, parent);
		go.transform.localPosition = new Vector3(x, y, 0f);
		Add<SphereCollider>(go).radius = 4f;
		return Add<T>(go);
	}

	/// <summary>An Animator whose controller has the given states (the first one entered first).</summary>
	static Animator States(GameObject go, float length, bool loop, params string[] states)
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController { name = go.name };
		foreach (string state in states) controller.AddState(state, length, loop);
		Animator animator = Add<Animator>(go);
		animator.runtimeAnimatorController = controller;
		return animator;
	}

	static void Curve(string name, params float[] xy)
	{
		BezierCurve curve = EngineLoop.BuildAsset(() =>
		{
			GameObject go = Obj(name);
			BezierPoint[] points = new BezierPoint[xy.Length / 2];
			for (int i = 0; i < points.Length; i++)
			{
				points[i] = Add<BezierPoint>(Obj("Point" + i, go));
				points[i].transform.localPosition = new Vector3(xy[i * 2], xy[i * 2 + 1], 0f);
			}
			BezierCurve c = Add<BezierCurve>(go);
			c.points = points;
			return c;
		});
		Resources.Register("Prefab/EnemyAnimation/" + name, curve);
	}

	/// <summary>An animation path: the enemy stays at its offset while "EnemyMove" plays.</summary>
	static void Pattern(string name, float length)
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController { name = name };
		controller.AddState("EnemyMove", length);
		controller.AddState(name, length);
		Resources.Register("Prefab/EnemyAnimation/" + name, controller);
	}

	/// <summary>
	/// An enemy prefab: the class on the root with the Animator of its animation paths, a body
	/// (the shot origin) whose Animator plays "Fly", or the propeller states the class plays.
	/// </summary>
	static void Enemy<T>(string name, params string[] bodyStates) where T : EnemyParameter
	{
		GameObject prefab = EngineLoop.BuildAsset(() =>
		{
			GameObject go = Obj(name);
			T enemy = Add<T>(go);
			States(go, 1f, true, "Idle");
			Add<SphereCollider>(go).radius = 4f;
			GameObject body = Obj(name + "Body", go);
			Animator bodyAnimator = States(body, 1f, true, bodyStates.Length > 0 ? bodyStates : new[] { "Fly" });
			Set(enemy, "enemyBody", body.transform, "explosionEffId", 20);
			if (enemy is EnemyV22) Set(enemy, "enemyAnimator", bodyAnimator);
			else if (enemy is EnemyC17) C17(go, (EnemyC17)(object)enemy);
			else if (bodyStates.Length > 0 && !(enemy is EnemyWRotor)) Set(enemy, "propellerAnimator", bodyAnimator);
			return go;
		});
		Resources.Register("Prefab/Enemy/" + name, prefab);
	}

	/// <summary>C17: two cannons that track the player and the wreck's "dead" animation.</summary>
	static void C17(GameObject go, EnemyC17 c17)
	{
		List<C17Cannon> cannons = new List<C17Cannon>();
		foreach (float x in new[] { -6f, 6f })
		{
			C17Cannon cannon = Add<C17Cannon>(Obj("Cannon", go));
			cannon.transform.localPosition = new Vector3(x, 0f, 0f);
			Set(cannon, "baseRotation", 180f);
			cannons.Add(cannon);
		}
		Set(c17, "cannonList", cannons, "explosionParent", go.transform, "deadAnimator", States(Obj(go.name + "Wreck", go), 2f, false, "dead"));
	}
}
