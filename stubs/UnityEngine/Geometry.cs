// Stand-in for Unity's Rect, Bounds, Ray and Space: plain 2D rectangles, axis-aligned boxes and rays.
namespace UnityEngine
{
	[System.Serializable]
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public static Rect zero => new Rect(0f, 0f, 0f, 0f);

		public bool Contains(Vector2 p)
		{
			return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}

	[System.Serializable]
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		public Vector3 size
		{
			get => extents * 2f;
			set => extents = value * 0.5f;
		}

		public Vector3 min
		{
			get => center - extents;
			set => SetMinMax(value, max);
		}

		public Vector3 max
		{
			get => center + extents;
			set => SetMinMax(min, value);
		}

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			extents = (max - min) * 0.5f;
			center = min + extents;
		}

		public bool Contains(Vector3 p)
		{
			Vector3 a = min, b = max;
			return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
		}

		public bool Intersects(Bounds o)
		{
			Vector3 a = min, b = max, oa = o.min, ob = o.max;
			return a.x <= ob.x && b.x >= oa.x && a.y <= ob.y && b.y >= oa.y && a.z <= ob.z && b.z >= oa.z;
		}

		public void Encapsulate(Vector3 p)
		{
			Vector3 a = min, b = max;
			SetMinMax(new Vector3(System.MathF.Min(a.x, p.x), System.MathF.Min(a.y, p.y), System.MathF.Min(a.z, p.z)),
				new Vector3(System.MathF.Max(b.x, p.x), System.MathF.Max(b.y, p.y), System.MathF.Max(b.z, p.z)));
		}

		public void Encapsulate(Bounds o)
		{
			Encapsulate(o.min);
			Encapsulate(o.max);
		}

	}

	public struct Ray
	{
		public Vector3 origin;
		private Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 direction
		{
			get => m_Direction;
			set => m_Direction = value.normalized;
		}

		public Vector3 GetPoint(float distance) => origin + m_Direction * distance;
	}

	public enum Space
	{
		World = 0,
		Self = 1
	}
}
