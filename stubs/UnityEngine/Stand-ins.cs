// Stand-in for the Unity engine (not the real engine): time, screen, application, log, prefs, input,
// rendering, sound, physics, UI and the scene manager. Nothing is drawn, played or simulated beyond
// what the scripts read back: each piece keeps what it was last told.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1f;
		public static float time;
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;

		/// <summary>
		/// The fullscreen argument is ignored in this stub; in Unity it also sets the window mode.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application
	{
		public static void OpenURL(string url)
		{
			// Prints the URL to the console; Unity opens it in the system's browser.
			Console.WriteLine("OpenURL: " + url);
		}

		public static void Quit()
		{
			// Only sets a flag for the host to read; Unity's Quit closes the player.
			Engine.quit = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine("[Log] " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("[Error] " + message);
		}
	}

	// Kept in memory; Save() writes PlayerPrefs.txt in the working directory, read at the first access.
	// One line per key: key, a type letter (i or s) and the value, separated by tabs.
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, object> data;

		static Dictionary<string, object> Data
		{
			get
			{
				if (data == null)
					Load();
				return data;
			}
		}

		// Stand-in-only: the prefs as text, for the host's `prefs` command.
		public static IEnumerable<KeyValuePair<string, string>> All
		{
			get
			{
				List<KeyValuePair<string, string>> all = new List<KeyValuePair<string, string>>();
				foreach (KeyValuePair<string, object> pair in Data)
					all.Add(new KeyValuePair<string, string>(pair.Key, Format(pair.Value)));
				all.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));
				return all;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
			=> Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

		public static void SetInt(string key, int value)
		{
			Data[key] = value;
		}

		public static string GetString(string key, string defaultValue = "")
			=> Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

		public static void SetString(string key, string value)
		{
			Data[key] = value ?? "";
		}

		public static void DeleteAll()
		{
			data = new Dictionary<string, object>();
		}

		public static void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Data)
			{
				string type = pair.Value is int ? "i" : "s";
				text.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t').Append(Escape(Format(pair.Value))).Append('\n');
			}
			System.IO.File.WriteAllText(FileName, text.ToString());
		}

		static void Load()
		{
			data = new Dictionary<string, object>();
			if (!System.IO.File.Exists(FileName))
				return;
			foreach (string line in System.IO.File.ReadAllLines(FileName))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[0]);
				string value = Unescape(parts[2]);
				if (parts[1] == "i")
					data[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else
					data[key] = value;
			}
		}

		static string Format(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);

		static string Escape(string s)
			=> s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length)
				{
					b.Append(s[i]);
					continue;
				}
				char c = s[++i];
				b.Append(c == 't' ? '\t' : (c == 'n' ? '\n' : (c == 'r' ? '\r' : c)));
			}
			return b.ToString();
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool tapped;
		internal static bool down;

		/// <summary>
		/// Only button 0 can ever read as pressed in this stub, while Unity reports each mouse
		/// button separately.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is dropped, and AddComponent here never reads this attribute; Unity adds the
		/// required component when the script is added.
		/// </summary>
		public RequireComponent(Type type)
		{
		}
	}

	// Rendering and sound

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor(string name, Color color)
		{
			colors[name] = color;
		}

		public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : new Color(0f, 0f, 0f, 0f);
	}

	public static class RenderSettings
	{
		public static Material skybox;
		public static Color fogColor = Color.gray;
		public static float fogEndDistance = 300f;
	}

	public enum LightShadows
	{
		None,
		Hard,
		Soft
	}

	public class Light : Behaviour
	{
		public LightShadows shadows;
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public enum DepthTextureMode
	{
		None,
		Depth
	}

	public class Camera : Behaviour
	{
		public DepthTextureMode depthTextureMode;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects())
				{
					Camera cam = go.GetComponent<Camera>();
					if (go.activeInHierarchy && go.tag == "MainCamera" && cam != null && cam.enabled)
						return cam;
				}
				return null;
			}
		}

		// Side view: a ray along +z from the camera's x, y, moved by the screen point from the
		// screen's centre at 20 pixels per world unit.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = transform.position;
			Vector3 origin = new Vector3(p.x + (position.x - Screen.width / 2f) / 20f, p.y + (position.y - Screen.height / 2f) / 20f, p.z);
			return new Ray(origin, new Vector3(0f, 0f, 1f));
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= positions.Length)
				Array.Resize(ref positions, index + 1);
			positions[index] = position;
		}

		public Vector3 GetPosition(int index) => positions[index];
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}
	}

	public class AudioSource : Behaviour
	{
		public float pitch = 1f;
		public AudioClip clip;

		public void PlayOneShot(AudioClip clip)
		{
			// Stores the clip so that tests can read which sound was played; Unity's PlayOneShot
			// plays the clip without changing the clip property.
			this.clip = clip;
		}
	}

	// Physics

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class MeshCollider : Collider
	{
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip;
		public float extremumValue;
		public float asymptoteSlip;
		public float asymptoteValue;
		public float stiffness;
	}

	public class WheelCollider : Collider
	{
		public WheelFrictionCurve forwardFriction;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity;
		/// <summary>
		/// Unity's default Rigidbody mass is 1.
		/// </summary>
		public float mass = 1000f;

		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			// This only changes velocity, by force / mass times deltaTime, with no turning; Unity
			// also applies the torque that comes from the offset position.
			velocity += force / mass * Time.deltaTime;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public static class Physics
	{
		// Every active, enabled BoxCollider counts as an axis-aligned box; the nearest one met wins.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
				{
					if (!(c is BoxCollider box) || !box.enabled)
						continue;
					float d = Distance(ray, box);
					if (d <= maxDistance && d < best)
					{
						best = d;
						hitInfo.point = ray.origin + ray.direction * d;
						hitInfo.collider = box;
					}
				}
			}
			return hitInfo.collider != null;
		}

		// Distance along the ray to the box, or infinity when the ray misses it.
		static float Distance(Ray ray, BoxCollider box)
		{
			Vector3 c = box.transform.position + box.center;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { c.x - Math.Abs(box.size.x) / 2f, c.y - Math.Abs(box.size.y) / 2f, c.z - Math.Abs(box.size.z) / 2f };
			float[] hi = { c.x + Math.Abs(box.size.x) / 2f, c.y + Math.Abs(box.size.y) / 2f, c.z + Math.Abs(box.size.z) / 2f };
			// Because near starts at 0, a ray whose origin is already inside a box hits it at
			// distance 0; Unity's Raycast does not detect a collider that contains the ray's
			// origin.
			float near = 0f;
			float far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1E-09f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return float.PositiveInfinity;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i];
				float t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far)
					return float.PositiveInfinity;
			}
			return near;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public float fillAmount = 1f;
	}

	public class Slider : MonoBehaviour
	{
		public float value;
		public float maxValue = 1f;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public enum LoadSceneMode
	{
		Single
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		// Takes effect at the end of the frame (Engine.Step).
		public static void LoadScene(string sceneName)
		{
			Engine.pendingScene = sceneName;
		}

		public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

		internal static void Loaded(Scene scene)
		{
			sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
		}

		internal static void Clear()
		{
			sceneLoaded = null;
		}
	}
}
