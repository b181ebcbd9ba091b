/*
 * Keeps the camera's view rectangle on a plane in transAnchorZ's local space and tests points
 * against it. Start creates a centre object and four corner objects under the anchor. UpdateRect,
 * run again every Update, projects the viewport corners onto that plane, stores them as 2D
 * positions and rebuilds a two-triangle MeshCollider on the centre object. WarldToGamePosition
 * raycasts against that collider, while JudgeInScreen, GetDrawRange and the edge-direction helpers
 * work on the stored corners through JudgeSegment, and shakes go to a CameraShake on the same
 * object.
 */
using Rensaren;
using UnityEngine;

public class CameraRect : Singleton<CameraRect>
{
	public struct ScaleBorder
	{
		public const float Player = 0.95f;

		public const float Enemy = 1.2f;

		public const float Item = 1.2f;

		public const float Shot = 1.5f;

		public const float Turn = 0.9f;
	}

	[SerializeField]
	private Transform transAnchorZ;

	private Transform transC;

	private Transform transTL;

	private Transform transTR;

	private Transform transBL;

	private Transform transBR;

	private Vector2 _posTL = Vector2.zero;

	public Vector2 posTL => _posTL;

	private Vector2 _posTR = Vector2.zero;

	public Vector2 posTR => _posTR;

	private Vector2 _posBL = Vector2.zero;

	public Vector2 posBL => _posBL;

	private Vector2 _posBR = Vector2.zero;

	public Vector2 posBR => _posBR;

	private Vector2 _posC = Vector2.zero;

	public Vector2 posC => _posC;

	public Camera cam
	{
		get;
		private set;
	}

	private CameraShake shake;

	private MeshCollider mcRect;

	private Mesh meshRect;

	/// <summary>
	/// Takes over as the Singleton instance when another already holds it, destroying the older
	/// CameraRect component but not its GameObject.
	/// </summary>
	protected override void Awake()
	{
		if (Singleton<CameraRect>.Instance != this)
		{
			CameraRect instance = Singleton<CameraRect>.Instance;
			Singleton<CameraRect>.Instance = this;
			Object.Destroy(instance);
		}
	}

	/// <summary>
	/// The runtime-created rectangle mesh is not owned by any asset, so it must be destroyed here,
	/// with the corner objects made in Start and the collider on the centre one.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (meshRect != null)
		{
			Object.Destroy(meshRect);
		}
		foreach (Transform corner in new Transform[] { transC, transTL, transTR, transBL, transBR })
		{
			if (corner != null)
			{
				Object.Destroy(corner.gameObject);
			}
		}
	}

	protected override void Start()
	{
		// All five objects are children of transAnchorZ with zero local rotation, so their local
		// positions share the anchor's frame; only the centre one gets layer 10 and, later, the
		// MeshCollider.
		transC = new GameObject().transform;
		transC.name = "_C";
		transC.gameObject.layer = 10;
		transC.SetParent(transAnchorZ);
		transC.localEulerAngles = Vector3.zero;
		transTL = new GameObject().transform;
		transTL.name = "_TL";
		transTL.SetParent(transAnchorZ);
		transTL.localEulerAngles = Vector3.zero;
		transTR = new GameObject().transform;
		transTR.name = "_TR";
		transTR.SetParent(transAnchorZ);
		transTR.localEulerAngles = Vector3.zero;
		transBL = new GameObject().transform;
		transBL.name = "_BL";
		transBL.SetParent(transAnchorZ);
		transBL.localEulerAngles = Vector3.zero;
		transBR = new GameObject().transform;
		transBR.name = "_BR";
		transBR.SetParent(transAnchorZ);
		transBR.localEulerAngles = Vector3.zero;
		// UpdateRect and the screen tests read cam, so they need Start to have run; a CameraShake
		// is added when the object has none.
		cam = GetComponent<Camera>();
		shake = GetComponent<CameraShake>();
		if (shake == null)
		{
			shake = gameObject.AddComponent<CameraShake>();
		}
		UpdateRect();
	}

	private void Update()
	{
		UpdateRect();
	}

	/// <summary>
	/// Casts a ray from the camera through warldPos against the rectangle's collider alone and
	/// converts the hit with ObjectBase.WorldToGamePosition; before the first UpdateRect, or on a
	/// miss, it returns false with gamePos zero.
	/// </summary>
	public bool WarldToGamePosition(Vector3 warldPos, out Vector3 gamePos)
	{
		gamePos = Vector3.zero;
		if (meshRect == null || mcRect == null)
		{
			return false;
		}
		gamePos = cam.transform.position;
		Ray ray = new Ray(gamePos, Vector3.Normalize(warldPos - gamePos));
		RaycastHit hitInfo;
		if (mcRect.Raycast(ray, out hitInfo, float.MaxValue))
		{
			gamePos = ObjectBase.WorldToGamePosition(hitInfo.point);
			return true;
		}
		gamePos = Vector3.zero;
		return false;
	}

	/// <summary>
	/// Sums the distances from fromPos to opposite edges along the edge directions, giving the
	/// width and height through that point; corners (-8,-4.5) to (8,4.5) and fromPos (2,1) give x =
	/// 10 + 6 = 16 and y = 3.5 + 5.5 = 9.
	/// </summary>
	public Vector2 GetDrawRange(Vector2 fromPos)
	{
		Vector2 crossPt;
		// An off-screen point is replaced by JudgeInScreen's clamped point, so the rays start on
		// the rectangle.
		if (!JudgeInScreen(fromPos, out crossPt))
		{
			fromPos = crossPt;
		}
		float rayLength = 10000f;
		Vector2 range = Vector2.zero;
		if (JudgeSegment(posBL, posTL - posBL, fromPos, GetVectorLeft(fromPos) * rayLength, out crossPt))
		{
			range.x += Vector2.Distance(fromPos, crossPt);
		}
		if (JudgeSegment(posTL, posTR - posTL, fromPos, GetVectorUp(fromPos) * rayLength, out crossPt))
		{
			range.y += Vector2.Distance(fromPos, crossPt);
		}
		if (JudgeSegment(posTR, posBR - posTR, fromPos, GetVectorRight(fromPos) * rayLength, out crossPt))
		{
			range.x += Vector2.Distance(fromPos, crossPt);
		}
		if (JudgeSegment(posBR, posBL - posBR, fromPos, GetVectorDown(fromPos) * rayLength, out crossPt))
		{
			range.y += Vector2.Distance(fromPos, crossPt);
		}
		return range;
	}

	public void PlayShake(float length = 2f, float time = 0.75f, float timeAxisCycle = 0.01f)
	{
		shake.PlayShake(Vector3.one, length, time, timeAxisCycle);
	}

	public void PlayShakeTime(float time)
	{
		PlayShake(0.25f, time, 0.01f);
	}

	/// <summary>
	/// transC is put back at the camera first because each corner's direction is measured from it;
	/// it moves to the rectangle's centre only at the end.
	/// </summary>
	public void UpdateRect()
	{
		transC.position = cam.transform.position;
		transTL.position = cam.ViewportToWorldPoint(new Vector3(0f, 1f, 1f));
		// Dividing by z and scaling by the centre's |z| walks the corner along its view ray: a
		// camera at local z -10 with direction (0.5, 0.3, 1) puts the corner 5 right and 3 up, at
		// local z 0.
		Vector3 direction = (transTL.localPosition - transC.localPosition).normalized;
		direction /= direction.z;
		transTL.localPosition = transC.localPosition + direction * Mathf.Abs(transC.localPosition.z);
		transBL.position = cam.ViewportToWorldPoint(new Vector3(0f, 0f, 1f));
		direction = (transBL.localPosition - transC.localPosition).normalized;
		direction /= direction.z;
		transBL.localPosition = transC.localPosition + direction * Mathf.Abs(transC.localPosition.z);
		transTR.position = cam.ViewportToWorldPoint(new Vector3(1f, 1f, 1f));
		direction = (transTR.localPosition - transC.localPosition).normalized;
		direction /= direction.z;
		transTR.localPosition = transC.localPosition + direction * Mathf.Abs(transC.localPosition.z);
		transBR.position = cam.ViewportToWorldPoint(new Vector3(1f, 0f, 1f));
		direction = (transBR.localPosition - transC.localPosition).normalized;
		direction /= direction.z;
		transBR.localPosition = transC.localPosition + direction * Mathf.Abs(transC.localPosition.z);
		// Corners are kept as 2D, dropping z; posC is the midpoint of the BL-TR diagonal.
		_posTL = transTL.localPosition;
		_posBL = transBL.localPosition;
		_posTR = transTR.localPosition;
		_posBR = transBR.localPosition;
		_posC.x = Mathf.Lerp(posBL.x, posTR.x, 0.5f);
		_posC.y = Mathf.Lerp(posBL.y, posTR.y, 0.5f);
		transC.localPosition = _posC;
		Vector3[] vertices;
		if (meshRect == null)
		{
			vertices = new Vector3[6];
		}
		else
		{
			vertices = meshRect.vertices;
		}
		// Vertices are relative to posC because the mesh sits on transC; triangles BL-TL-BR and
		// BR-TL-TR use six unshared vertices.
		vertices[0] = posBL - posC;
		vertices[1] = posTL - posC;
		vertices[2] = posBR - posC;
		vertices[3] = posBR - posC;
		vertices[4] = posTL - posC;
		vertices[5] = posTR - posC;
		// The mesh and collider are built once; later calls rewrite the vertices and reassign
		// sharedMesh so the collider follows the new shape.
		if (meshRect == null || mcRect == null)
		{
			int[] triangles = new int[6]
			{
				0,
				1,
				2,
				3,
				4,
				5
			};
			meshRect = new Mesh();
			meshRect.vertices = vertices;
			meshRect.triangles = triangles;
			meshRect.MarkDynamic();
			mcRect = transC.gameObject.AddComponent<MeshCollider>();
			mcRect.sharedMesh = meshRect;
		}
		else
		{
			meshRect.vertices = vertices;
			mcRect.sharedMesh = meshRect;
		}
	}

	/// <summary>
	/// Projects to clip space, divides by w and accepts the point when x, y and z all lie within
	/// plus or minus border, so border 1.2 still accepts x 1.1; a w near zero counts as on screen.
	/// </summary>
	public bool JudgeInScreen(Vector3 posWorld, float border = 1f)
	{
		Vector4 clipPos = posWorld;
		clipPos.w = 1f;
		clipPos = cam.projectionMatrix * cam.worldToCameraMatrix * clipPos;
		if (Mathf.Approximately(clipPos.w, 0f))
		{
			return true;
		}
		clipPos.x /= clipPos.w;
		clipPos.y /= clipPos.w;
		clipPos.z /= clipPos.w;
		if (clipPos.x < -border || clipPos.x > border || clipPos.y < -border || clipPos.y > border || clipPos.z < -border || clipPos.z > border)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// A disabled component reports every point on screen. Otherwise a segment from the rectangle's
	/// centre to pt is tested against its sides, and crossPt is pt with x taken from a left or
	/// right side hit and y from a top or bottom one, or zero when pt is inside.
	/// </summary>
	public bool JudgeInScreen(Vector2 pt, out Vector2 crossPt, float scaleBorder = 1f)
	{
		if (!enabled)
		{
			crossPt = Vector2.zero;
			return true;
		}
		// The corners are scaled about the plane's origin, not about posC.
		Vector2 bl = posBL * scaleBorder;
		Vector2 tl = posTL * scaleBorder;
		Vector2 tr = posTR * scaleBorder;
		Vector2 br = posBR * scaleBorder;
		Vector2 ap = Vector2.Lerp(bl, tr, 0.5f);
		Vector2 av = pt - ap;
		Vector2 hit;
		bool isInX = true;
		bool isInY = true;
		crossPt = pt;
		// Each side is tested from both corners at twice its length, so it extends past the
		// corners; with corners (-8,-4.5) to (8,4.5), pt (10,1) crosses the right side at (8,0.8),
		// giving crossPt (8,1) and false.
		if (JudgeSegment(bl, (tl - bl) * 2f, ap, av, out hit))
		{
			isInX = false;
		}
		else if (JudgeSegment(tl, (bl - tl) * 2f, ap, av, out hit))
		{
			isInX = false;
		}
		else if (JudgeSegment(tr, (br - tr) * 2f, ap, av, out hit))
		{
			isInX = false;
		}
		else if (JudgeSegment(br, (tr - br) * 2f, ap, av, out hit))
		{
			isInX = false;
		}
		if (!isInX)
		{
			crossPt.x = hit.x;
		}
		if (JudgeSegment(tl, (tr - tl) * 2f, ap, av, out hit))
		{
			isInY = false;
		}
		else if (JudgeSegment(tr, (tl - tr) * 2f, ap, av, out hit))
		{
			isInY = false;
		}
		else if (JudgeSegment(br, (bl - br) * 2f, ap, av, out hit))
		{
			isInY = false;
		}
		else if (JudgeSegment(bl, (br - bl) * 2f, ap, av, out hit))
		{
			isInY = false;
		}
		if (!isInY)
		{
			crossPt.y = hit.y;
		}
		if (isInX && isInY)
		{
			crossPt = Vector2.zero;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Intersects segment ap to ap+av with bp to bp+bv; parallel lines fail, both parameters must
	/// lie in (Epsilon, 1] so touching a start point does not count, and crossPt is taken along the
	/// first segment.
	/// </summary>
	public bool JudgeSegment(Vector2 ap, Vector2 av, Vector2 bp, Vector2 bv, out Vector2 crossPt)
	{
		crossPt = Vector2.zero;
		float cross = Cross2D(av, bv);
		if (Mathf.Abs(cross) <= float.Epsilon)
		{
			return false;
		}
		Vector2 b = bp - ap;
		float crossAv = Cross2D(b, av);
		float crossBv = Cross2D(b, bv);
		float s = crossAv / cross;
		float t = crossBv / cross;
		if (s < float.Epsilon || s > 1f || t < float.Epsilon || t > 1f)
		{
			return false;
		}
		crossPt = ap + av * t;
		return true;
	}

	public float Cross2D(Vector2 a, Vector2 b)
	{
		return a.x * b.y - a.y * b.x;
	}

	/// <summary>
	/// Chooses the top edge for points above the centre and the bottom edge otherwise, since the
	/// two edges need not be parallel; GetVectorUp and GetVectorDown choose by side the same way.
	/// </summary>
	public Vector2 GetVectorLeft(Vector2 basePos)
	{
		if (basePos.y > posC.y)
		{
			return (posTL - posTR).normalized;
		}
		return (posBL - posBR).normalized;
	}

	public Vector2 GetVectorRight(Vector2 basePos)
	{
		if (basePos.y > posC.y)
		{
			return (posTR - posTL).normalized;
		}
		return (posBR - posBL).normalized;
	}

	public Vector2 GetVectorUp(Vector2 basePos)
	{
		if (basePos.x > posC.x)
		{
			return (posTR - posBR).normalized;
		}
		return (posTL - posBL).normalized;
	}

	public Vector2 GetVectorDown(Vector2 basePos)
	{
		if (basePos.x > posC.x)
		{
			return (posBR - posTR).normalized;
		}
		return (posBL - posTL).normalized;
	}
}
