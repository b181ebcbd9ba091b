using UnityEngine;

// 全方向スクロール背景用のループ進行クラス
// 全方向にもうまく動かせるよう汎用的に設計する
// 背景は順繰りにループさせるため、ブロック数を合わせ、
// 座標割り当て済のオブジェクト群を用意して繰り返しを行う
// ブロック識別用の一意のインデックスが必要なので設定しておく
// また、現在の移動値を管理しておき、一定値を超えた場合は
// 任意のブロックを画面外まで飛ばしてからループに組み込ませる
public class StageLoopBG : MonoBehaviour
{
	[SerializeField]
	private Vector3 axis = Vector3.up;		// 方向ベクトル
	[SerializeField]
	private float speed = 100.0f;			// 移動量

	[SerializeField]
	private Transform[] loopObjTrans = null;

	// ボスのパラメータを保持しておく
	[SerializeField]
	private BossParameterBase baseParameter;

	[SerializeField]
	private float brake = 0f;

	[SerializeField]
	private Vector3 gridSize = Vector3.zero;
	private Transform trans;
	private float move;
	private float loopCycle;
	private int index;

	private void OnEnable()
	{
		trans = transform;
		move = 0.0f;
		// One loop cycle is the distance of one block; for example a grid of (0, 10, 0) gives a
		// cycle of 10.
		loopCycle = gridSize.magnitude;	// ブロックのサイズから移動量を逆算
		index = 0;

		// 座標の割り当てを行っておく
		for (int i = 0; i < loopObjTrans.Length; i++)
		{
			// Block i is placed i grid steps along, so with 3 blocks and a step of 10 they sit at
			// 0, 10 and 20.
			loopObjTrans[i].localPosition = gridSize * i;
		}
	}

	void Update()
	{
		// Once the boss explodes, speed drops by brake every frame, not per second, until it is
		// clamped at zero.
		if (baseParameter != null && baseParameter.get_isExplosion && speed > 0f)
		{
			// 終了時にスピードを減らす
			speed -= brake;

			if (speed < 0f)
			{
				speed = 0f;
			}
		}

		Vector3 tmp = axis * speed * Time.deltaTime;
		trans.localPosition += tmp;

		move += tmp.magnitude;
		// The while loop recycles several blocks in one frame when a large step covers more than
		// one cycle; a zero grid size gives no cycle, so nothing is recycled.
		while (loopCycle > 0f && move >= loopCycle)
		{
			// The oldest block jumps past the last one, from 0 to 30 with 3 blocks and a step of
			// 10, and the index wraps so blocks are recycled in order.
			loopObjTrans[index].localPosition += gridSize * loopObjTrans.Length;
			move -= loopCycle;
			index++;
			if (index >= loopObjTrans.Length)
			{
				index = 0;
			}
		}
	}

	// スピードを直接設定する
	public void SetSpeed(float value)
	{
		speed = value;
	}
}
