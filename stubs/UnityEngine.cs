// Stand-in for the Unity engine, not Unity itself: only the members that the game's scripts call, and the frame loop that Unity would run.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator -(Vector3 a)
		{
			return new Vector3(-a.x, -a.y, -a.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
	}

	// Only handed from transform to transform here, so it keeps its Euler angles.
	public struct Quaternion
	{
		public Vector3 eulerAngles;
	}

	public struct Bounds
	{
		public Vector3 size;
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aIsNull = (object)a == null || a.destroyed;
			bool bIsNull = (object)b == null || b.destroyed;
			return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static Object Instantiate(Object original)
		{
			Transform transform = ((GameObject)original).transform;
			return Instantiate(original, transform.position, transform.rotation);
		}

		/// <summary>
		/// Copies only the object's own components, each as a shallow memberwise copy, and no child
		/// objects, unlike Unity, which clones the whole hierarchy. An original that is not a
		/// GameObject throws an InvalidCastException here, while Unity clones any Object.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.active = source.active;
			foreach(Component component in source.components)
			{
				if(!(component is Transform))
				{
					copy.components.Add(component.Copy(copy));
				}
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Marks the object and its components destroyed at once, so == null holds within the same
		/// frame, whereas Unity waits for the end of the current frame. A destroyed component also
		/// stays in its object's list here, unlike Unity, which removes it.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject gameObject = obj as GameObject;
			if((object)gameObject != null)
			{
				GameObject.scene.Remove(gameObject);
				foreach(Transform child in gameObject.transform.children.ToArray())
				{
					Destroy(child.gameObject);
				}
				foreach(Component component in gameObject.components)
				{
					component.destroyed = true;
				}
			}
			obj.destroyed = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach(GameObject gameObject in GameObject.scene)
			{
				Component found = gameObject.components.Find(component => type.IsInstanceOfType(component));
				if(gameObject.active && found != null)
				{
					return found;
				}
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public int layer;
		public bool active = true;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach(Transform child in transform.children)
			{
				child.gameObject.SetActiveRecursively(state);
			}
		}

		public Component AddComponent(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)components.Find(component => component is T);
		}

		/// <summary>
		/// Compares the whole name and checks only the object's own flag, so a child of an inactive
		/// parent is still found, and a name with slashes is not read as a path. Unity's Find skips
		/// inactive hierarchies and resolves such paths.
		/// </summary>
		public static GameObject Find(string name)
		{
			return scene.Find(gameObject => gameObject.active && gameObject.name == name);
		}

		public static GameObject FindWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			return scene.Find(gameObject => gameObject.active && gameObject.tag == tag);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		public void SendMessage(string methodName, object value)
		{
			// A method name that no behaviour has is passed over silently here, whereas Unity's
			// default SendMessage logs an error for a missing receiver.
			foreach(Component component in components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if((object)behaviour != null)
				{
					behaviour.Call(methodName, value);
				}
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public Animation animation { get { return gameObject.animation; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		internal virtual Component Copy(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent
		{
			get { return parentTransform; }
			// Keeps localPosition, so reparenting moves the object in world space, unlike Unity's
			// parent setter, which keeps the world position. A null value throws here, while Unity
			// unparents.
			set
			{
				if(parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				value.children.Add(this);
			}
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.TransformDirection(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformDirection(value - parent.position); }
		}

		// Angles add up along the parents: right for turns about one axis, which is all the game makes.
		public Vector3 eulerAngles
		{
			get { return parent == null ? localEulerAngles : parent.eulerAngles + localEulerAngles; }
			set { localEulerAngles = parent == null ? value : value - parent.eulerAngles; }
		}

		public Quaternion rotation
		{
			get { return new Quaternion { eulerAngles = eulerAngles }; }
			set { eulerAngles = value.eulerAngles; }
		}

		public void Rotate(Vector3 eulerAngles)
		{
			localEulerAngles += eulerAngles;
		}

		// Unity turns about z, then x, then y.
		public Vector3 TransformDirection(Vector3 direction)
		{
			Vector3 angles = eulerAngles;
			return Turn(Turn(Turn(direction, 2, angles.z), 0, angles.x), 1, angles.y);
		}

		Vector3 InverseTransformDirection(Vector3 direction)
		{
			Vector3 angles = eulerAngles;
			return Turn(Turn(Turn(direction, 1, -angles.y), 0, -angles.x), 2, -angles.z);
		}

		static Vector3 Turn(Vector3 v, int axis, float degrees)
		{
			float c = (float)Math.Cos(degrees * Math.PI / 180.0);
			float s = (float)Math.Sin(degrees * Math.PI / 180.0);
			if(axis == 0)
			{
				return new Vector3(v.x, v.y * c - v.z * s, v.y * s + v.z * c);
			}
			if(axis == 1)
			{
				return new Vector3(v.x * c + v.z * s, v.y, v.z * c - v.x * s);
			}
			return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}
	}

	public class MonoBehaviour : Component
	{
		class Scheduled
		{
			public string method;
			public IEnumerator routine;
			public float time;
			public float repeatRate = -1f;
			public int frame;
		}

		List<Scheduled> scheduled = new List<Scheduled>();
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			scheduled.Add(new Scheduled { method = methodName, time = Time.time + time, repeatRate = repeatRate, frame = Engine.frameCount });
		}

		public void CancelInvoke(string methodName)
		{
			scheduled.RemoveAll(item => item.method == methodName);
		}

		// Runs to the first yield now; yield return null waits a frame, WaitForSeconds waits scaled seconds.
		public void StartCoroutine(IEnumerator routine)
		{
			Scheduled item = new Scheduled { routine = routine };
			scheduled.Add(item);
			Step(item);
		}

		void Step(Scheduled item)
		{
			if(!item.routine.MoveNext())
			{
				scheduled.Remove(item);
				return;
			}
			WaitForSeconds wait = item.routine.Current as WaitForSeconds;
			item.time = Time.time + (wait == null ? 0f : wait.seconds);
			item.frame = Engine.frameCount;
		}

		internal void RunScheduled()
		{
			foreach(Scheduled item in scheduled.ToArray())
			{
				if(!scheduled.Contains(item) || item.frame >= Engine.frameCount || item.time > Time.time)
				{
					continue;
				}
				if(item.routine != null)
				{
					Step(item);
					continue;
				}
				if(item.repeatRate < 0f)
				{
					scheduled.Remove(item);
				}
				item.time += item.repeatRate;
				item.frame = Engine.frameCount;
				Call(item.method, null);
			}
		}

		internal void Call(string methodName, object value)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(method != null)
			{
				object[] arguments = method.GetParameters().Length == 0 ? null : new object[] { value };
				method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
			}
		}

		internal override Component Copy(GameObject owner)
		{
			MonoBehaviour copy = (MonoBehaviour)base.Copy(owner);
			copy.scheduled = new List<Scheduled>();
			copy.started = false;
			return copy;
		}
	}

	public class Camera : Component
	{
		public int cullingMask = -1;

		public static Camera mainCamera
		{
			get
			{
				GameObject gameObject = GameObject.FindWithTag("MainCamera");
				return gameObject == null ? null : gameObject.GetComponent<Camera>();
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
	}

	// No clips are loaded, so a clip plays until it is stopped.
	public class Animation : Component
	{
		string clip;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			Play("");
		}

		public void Play(string animation)
		{
			clip = animation;
			isPlaying = true;
		}

		public bool IsPlaying(string name)
		{
			return isPlaying && clip == name;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class GUIText : Component
	{
		public string text;
	}

	public class GUITexture : Component
	{
		public Texture texture;
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
		public float minSize;
		public float maxSize;
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class AudioSource : Component
	{
		public float volume = 1f;
		public float pitch = 1f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat(string propertyName, float value)
		{
			floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			return floats[propertyName];
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public Vector2[] uv;

		public Bounds bounds
		{
			get
			{
				Vector3 min = new Vector3(vertices.Min(v => v.x), vertices.Min(v => v.y), vertices.Min(v => v.z));
				Vector3 max = new Vector3(vertices.Max(v => v.x), vertices.Max(v => v.y), vertices.Max(v => v.z));
				return new Bounds { size = max - min };
			}
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale = 1f;
	}

	public static class Mathf
	{
		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		public static int Clamp(int value, int min, int max)
		{
			return Math.Min(Math.Max(value, min), max);
		}

		public static int CeilToInt(float f)
		{
			return (int)Math.Ceiling(f);
		}

		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}
	}

	public static class Input
	{
		internal static KeyCode[] keys = new KeyCode[0];

		public static bool GetKeyDown(KeyCode key)
		{
			return Array.IndexOf(keys, key) >= 0;
		}
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Resources
	{
		// No art is shipped: each load is a blank placeholder of that name, outside the scene as an asset is.
		public static Object Load(string path)
		{
			GameObject placeholder = new GameObject(path);
			GameObject.scene.Remove(placeholder);
			return placeholder;
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }

		/// <summary>
		/// Only records the name: the current objects stay and no new scene is built, unlike Unity,
		/// which loads the level and destroys the old scene's objects that are not kept across
		/// loads.
		/// </summary>
		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> values = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static void Save()
		{
		}
	}

	public static class Physics
	{
		// Every active object on a layer of the mask is taken as flat water at its own height.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach(GameObject gameObject in GameObject.scene)
			{
				float distance = (gameObject.transform.position.y - origin.y) / direction.y;
				if(gameObject.active && ((1 << gameObject.layer) & layerMask) != 0 && distance >= 0f && distance <= maxDistance)
				{
					maxDistance = distance;
					hitInfo.point = origin + direction * distance;
					hit = true;
				}
			}
			return hit;
		}
	}

	// What Unity itself does around the scripts: the frame loop, and a fresh start for a new run.
	public static class Engine
	{
		internal static int frameCount;

		/// <summary>
		/// Calls only Start, Update and the due invokes and coroutines. Awake, OnEnable,
		/// FixedUpdate and LateUpdate, which Unity also calls, never run.
		/// </summary>
		public static void Frame(float deltaTime, params KeyCode[] keys)
		{
			frameCount++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			Input.keys = keys;
			List<MonoBehaviour> behaviours = GameObject.scene.Where(gameObject => gameObject.active).SelectMany(gameObject => gameObject.components.OfType<MonoBehaviour>()).ToList();
			foreach(MonoBehaviour behaviour in behaviours)
			{
				if(!behaviour.started)
				{
					behaviour.started = true;
					behaviour.Call("Start", null);
				}
			}
			foreach(MonoBehaviour behaviour in behaviours)
			{
				if(!behaviour.destroyed && behaviour.gameObject.active)
				{
					behaviour.Call("Update", null);
				}
			}
			foreach(MonoBehaviour behaviour in behaviours)
			{
				if(!behaviour.destroyed)
				{
					behaviour.RunScheduled();
				}
			}
		}

		public static void Reset()
		{
			foreach(GameObject gameObject in GameObject.scene.ToArray())
			{
				Object.Destroy(gameObject);
			}
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.realtimeSinceStartup = 0f;
			Time.timeScale = 1f;
			Input.keys = new KeyCode[0];
			PlayerPrefs.values.Clear();
			Application.loadedLevelName = null;
		}
	}
}
