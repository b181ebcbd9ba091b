// Stand-in for Unity's rendering types, plain: nothing is drawn. Renderers, materials, meshes and sprites hold their state; cameras compute their
// matrices and screen/viewport/world conversions for real; a particle system plays for its duration.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		// Every name gives a shader here (Unity gives null for a shader that is not in the build).
		public static Shader Find(string name)
		{
			if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color> { ["_Color"] = Color.white };
		public Shader shader = Shader.Find("Standard");
		public Texture mainTexture;
		public Vector2 mainTextureOffset;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Color GetColor(string name)
		{
			colors.TryGetValue(name, out Color c);
			return c;
		}

		public void SetColor(string name, Color value)
		{
			colors[name] = value;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];

		public Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(vertices.Length > 0 ? vertices[0] : Vector3.zero, Vector3.zero);
				foreach (Vector3 v in vertices) b.Encapsulate(v);
				return b;
			}
		}

		public void MarkDynamic()
		{
		}

		public void RecalculateBounds()
		{
		}

		/// <summary>
		/// This does nothing, as this mesh keeps no normals. Unity computes the vertex normals from
		/// the triangles.
		/// </summary>
		public void RecalculateNormals()
		{
		}
	}

	public class Sprite : Object
	{
		public Rect rect;

		// In world units at 100 pixels per unit, centred.
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0f)); } }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Renderer : Component
	{
		public Material[] sharedMaterials = new Material[0];
		int instancedFor;

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}

		// As Unity's: the first read makes this renderer its own copies of the materials.
		public Material[] materials
		{
			get
			{
				if (instancedFor != GetInstanceID())
				{
					instancedFor = GetInstanceID();
					sharedMaterials = Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
				}
				return (Material[])sharedMaterials.Clone();
			}
			set { sharedMaterials = value; }
		}

		public Material material
		{
			get { return sharedMaterials.Length > 0 ? materials[0] : null; }
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public class ParticleSystem : Component
	{
		public struct MinMaxGradient
		{
			public Color color;

			public MinMaxGradient(Color color)
			{
				this.color = color;
			}

			public static implicit operator MinMaxGradient(Color color)
			{
				return new MinMaxGradient(color);
			}
		}

		// A view of the system's main settings: setting a member writes it to the system.
		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public float duration { get { return system.duration; } set { system.duration = value; } }
			public bool loop { get { return system.loop; } set { system.loop = value; } }
			public bool playOnAwake { get { return system.playOnAwake; } set { system.playOnAwake = value; } }
			public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value; } }
			public Transform customSimulationSpace { get { return system.customSimulationSpace; } set { system.customSimulationSpace = value; } }
		}

		float duration = 5f;
		bool loop = true, playOnAwake = true, playing;
		MinMaxGradient startColor = Color.white;
		Transform customSimulationSpace;
		float elapsed;
		int lastFrame = int.MinValue;

		public MainModule main { get { return new MainModule(this); } }

		public bool isPlaying { get { return playing; } }

		public float time { get { return elapsed; } }

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
			{
				p.lastFrame = Math.Max(p.lastFrame, Time.frameCount);
				if (p.playing) continue;
				p.playing = true;
				p.elapsed = 0f;
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
			{
				p.playing = false;
				p.elapsed = 0f;
			}
		}

		/// <summary>
		/// This does nothing, as no particles are simulated here. Unity emits count particles at
		/// once.
		/// </summary>
		public void Emit(int count)
		{
		}

		// A system that was inactive since the last frame has stopped; it starts again when it wakes if playOnAwake.
		// A non-looping system ends after its duration.
		protected internal override void EngineUpdate()
		{
			if (lastFrame < Time.frameCount - 1)
			{
				Stop(false);
				if (playOnAwake) Play(false);
			}
			lastFrame = Time.frameCount;
			if (!playing) return;
			elapsed += Time.deltaTime;
			if (elapsed < duration) return;
			if (loop) elapsed = duration > 0f ? elapsed % duration : 0f;
			else Stop(false);
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		Rect viewport = new Rect(0f, 0f, 1f, 1f);
		// The viewport rect; a change is traced.
		public Rect rect
		{
			get { return viewport; }
			set
			{
				if (!value.Equals(viewport)) EngineTrace.Write("camera", name + " rect " + value);
				viewport = value;
			}
		}

		Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

		float aspect { get { return pixelRect.width / pixelRect.height; } }

		// World to camera space: Unity's camera space looks down -z.
		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				float h = orthographicSize, w = h * aspect;
				return orthographic ? Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
		}

		// Screen x and y in pixels; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint(position);
			Vector4 c = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
			Rect r = pixelRect;
			return new Vector3(r.x + (c.x / c.w + 1f) * 0.5f * r.width, r.y + (c.y / c.w + 1f) * 0.5f * r.height, -v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return ViewportToWorldPoint(new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z));
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Matrix4x4 p = projectionMatrix;
			float k = orthographic ? 1f : position.z;
			Vector3 v = new Vector3((2f * position.x - 1f) * k / p.m00, (2f * position.y - 1f) * k / p.m11, -position.z);
			return worldToCameraMatrix.inverse.MultiplyPoint(v);
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float bounceIntensity = 1f;
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.gray;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
		public static Material skybox;
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}
}
