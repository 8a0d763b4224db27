// Stand-in for the game engine that the player scene's scripts run in. It keeps objects and their
// components with the engine's lifecycle, runs frames and coroutines on its own clock, places
// transforms in their hierarchy, and holds the math, materials, input, UI components, the event
// system with its hit rule and the bridge to the host's Java classes. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>The host's part of the engine: run frames, and reset the scene and the clock.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static int frame;
		internal static float time;

		public static IEnumerable<GameObject> Roots => objects.Where(o => o.transform.parent == null).ToArray();

		static bool Live(Behaviour b) => !b.doomed && !b.gameObject.doomed && b.isActiveAndEnabled;

		public static void RunFrame()
		{
			frame++;
			time += Time.deltaTime;
			foreach (var b in behaviours.ToArray())
				if (Live(b) && !b.started) { b.started = true; b.Call("Start"); }
			foreach (var b in behaviours.ToArray())
				if (Live(b) && b.started) b.Call("Update");
			foreach (var c in coroutines.Where(c => !c.endOfFrame && c.frame < frame).ToArray())
				if (coroutines.Contains(c)) c.Step();
			foreach (var b in behaviours.ToArray())
				if (Live(b) && b.started) b.Call("LateUpdate");
			foreach (var c in coroutines.Where(c => c.endOfFrame).ToArray())
				if (coroutines.Contains(c)) c.Step();
			// Only GameObjects are torn down here. A destroyed component is just marked doomed,
			// which stops its messages, but it stays on its object and GetComponent still finds
			// it, unlike Unity, which removes the component after the frame.
			foreach (var o in doomed.ToArray()) (o as GameObject)?.Kill();
			doomed.Clear();
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			float end = time + seconds;
			while (time < end - 0.0001f) RunFrame();
		}

		public static void Reset()
		{
			foreach (var o in Roots) o.Kill();
			coroutines.Clear();
			doomed.Clear();
			frame = 0;
			time = 0;
			Application.targetFrameRate = -1;
			Input.EndFrame(true);
		}
	}

	public class Object
	{
		public string name;
		internal bool destroyed, doomed;

		public static void Destroy(Object obj) { obj.doomed = true; Engine.doomed.Add(obj); }
		/// <summary>
		/// Does nothing in this stub; Unity keeps the object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		static bool IsNull(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
		public override int GetHashCode() => base.GetHashCode();
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; private set; }
		public GameObject gameObject => this;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		/// <summary>A RectTransform replaces the Transform; add it before the object gets a parent.</summary>
		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T));
			c.gameObject = this;
			if (c is Transform t) { components.Remove(transform); transform = t; }
			components.Add(c);
			if (c is Behaviour b)
			{
				Engine.behaviours.Add(b);
				if (activeInHierarchy) b.Wake();
			}
			return c;
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy) Propagate(value);
		}

		void Propagate(bool on)
		{
			foreach (var c in components.ToArray())
			{
				if (activeInHierarchy != on) return;
				if (!(c is Behaviour b)) continue;
				if (on && !b.awake) b.Wake();
				else if (on && b.enabled) b.Enable();
				else if (!on && b.awake && b.enabled) b.Disable();
			}
			foreach (var child in transform.children.ToArray())
				if (child.gameObject.activeSelf) child.gameObject.Propagate(on);
		}

		internal void Kill()
		{
			foreach (var child in transform.children.ToArray()) child.gameObject.Kill();
			transform.SetParent(null);
			foreach (var c in components)
			{
				c.destroyed = true;
				if (c is Behaviour b) Engine.behaviours.Remove(b);
			}
			Engine.coroutines.RemoveAll(c => c.owner.gameObject == this);
			Engine.objects.Remove(this);
			destroyed = true;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
			Walk(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();

		IEnumerable<GameObject> Walk(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var child in transform.children)
				foreach (var g in child.gameObject.Walk(includeInactive)) yield return g;
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			for (var t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.components.OfType<T>());
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentsInParent<T>().FirstOrDefault();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awake, started;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (!awake || !gameObject.activeInHierarchy) return;
				if (value) Enable(); else Disable();
			}
		}

		public bool isActiveAndEnabled => isEnabled && awake && gameObject.activeInHierarchy;

		internal void Wake()
		{
			awake = true;
			Call("Awake");
			if (isEnabled && gameObject.activeInHierarchy) Enable();
		}

		internal void Enable() => Call("OnEnable");

		internal void Disable()
		{
			// Any disable, including setting enabled to false, stops the script's coroutines in
			// this stub. Unity stops them when the object is deactivated or destroyed, but not
			// when the script is only disabled.
			Engine.coroutines.RemoveAll(c => c.owner == this);
			Call("OnDisable");
		}

		/// <summary>Calls the script's own message method of that name, public or not, if it has one.</summary>
		internal void Call(string message)
		{
			var key = (GetType(), message);
			if (!methods.TryGetValue(key, out var method))
				methods[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try { method?.Invoke(this, null); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this, routine = routine };
			c.Step();
			return c;
		}

		public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool endOfFrame;
		internal int frame;

		internal void Step()
		{
			Engine.coroutines.Remove(this);
			if (!routine.MoveNext()) return;
			endOfFrame = routine.Current is WaitForEndOfFrame;
			frame = Engine.frame;
			Engine.coroutines.Add(this);
		}
	}

	public class WaitForEndOfFrame { }

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform newParent)
		{
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
		}

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.TransformPoint(localPosition);
			set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			var v = localPosition + localRotation * new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
			return parent == null ? v : parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			var v = Quaternion.Inverse(localRotation) * ((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position, new Vector3(0, 1, 0));
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

		public Vector2 anchoredPosition
		{
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static bool operator ==(Vector3 a, Vector3 b) => Dot(a - b, a - b) < 9.99999944E-11f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object other) => other is Vector3 v && this == v;
		public override int GetHashCode() => (x, y, z).GetHashCode();
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";

		internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		internal Vector3 normalized => this * (1f / MathF.Sqrt(Dot(this, this)));
	}

	/// <summary>Rotations with the engine's conventions: Euler angles in degrees, applied Z, then X, then Y.</summary>
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var u = new Vector3(q.x, q.y, q.z);
			var t = 2 * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		static Quaternion AngleAxis(float degrees, float ax, float ay, float az)
		{
			float half = degrees * Mathf.PI / 360f, s = MathF.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(half));
		}

		public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, 0, 1, 0) * AngleAxis(x, 1, 0, 0) * AngleAxis(z, 0, 0, 1);

		public Vector3 eulerAngles
		{
			get
			{
				float m12 = 2 * (y * z - w * x);
				float ex, ey, ez = 0;
				if (MathF.Abs(m12) > 0.99999f)
				{
					ex = m12 < 0 ? 90 : -90;
					ey = MathF.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z)) * 180 / Mathf.PI;
				}
				else
				{
					ex = MathF.Asin(-m12) * 180 / Mathf.PI;
					ey = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)) * 180 / Mathf.PI;
					ez = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z)) * 180 / Mathf.PI;
				}
				return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
			}
			set => this = Euler(value.x, value.y, value.z);
		}

		static float Wrap(float degrees)
		{
			degrees %= 360;
			if (degrees < 0) degrees += 360;
			return degrees > 359.999f ? 0 : degrees + 0f;
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			var f = forward.normalized;
			var r = Vector3.Cross(upwards, f).normalized;
			var u = Vector3.Cross(f, r);
			float trace = r.x + u.y + f.z, s;
			if (trace > 0)
			{
				s = MathF.Sqrt(trace + 1) * 2;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			if (r.x > u.y && r.x > f.z)
			{
				s = MathF.Sqrt(1 + r.x - u.y - f.z) * 2;
				return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z)
			{
				s = MathF.Sqrt(1 + u.y - r.x - f.z) * 2;
				return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			s = MathF.Sqrt(1 + f.z - r.x - u.y) * 2;
			return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
		}
	}

	public static class Mathf
	{
		public const float PI = MathF.PI;
		public static float Sin(float f) => MathF.Sin(f);
		public static float Cos(float f) => MathF.Cos(f);
		public static float Sqrt(float f) => MathF.Sqrt(f);
		public static float Abs(float f) => MathF.Abs(f);
		public static int FloorToInt(float f) => (int)MathF.Floor(f);
		public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
		public static int RoundToInt(float f) => (int)MathF.Round(f);
		public static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;

		public static float SmoothStep(float from, float to, float t)
		{
			t = Clamp01(t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1, 1);

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static bool operator ==(Color x, Color y)
		{
			float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
			return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
		}
		public static bool operator !=(Color x, Color y) => !(x == y);
		public override bool Equals(object other) => other is Color c && this == c;
		public override int GetHashCode() => (r, g, b, a).GetHashCode();
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Vector2 size => new Vector2(width, height);
	}

	public enum CameraClearFlags { Skybox, Nothing }

	public class Camera : Behaviour
	{
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		/// <summary>
		/// In this stub this is the first active and enabled Camera, whatever its tag; Unity's
		/// Camera.main looks for the MainCamera tag.
		/// </summary>
		public static Camera main => Engine.behaviours.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled);
	}

	public class Texture2D : Object { }
	public class Sprite : Object { }

	public class Material : Object
	{
		public Texture2D mainTexture;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string name, Color color) => colors[name] = color;
		public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;
	}

	public class Renderer : Component { public Material material; }
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component { }

	public class CanvasGroup : Component
	{
		public float alpha = 1;
		public bool blocksRaycasts = true;
	}

	public static class Debug
	{
		/// <summary>
		/// Writes to standard output in this stub, so logged lines mix with the output of show;
		/// Unity writes to its log.
		/// </summary>
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
	}

	public static class Time
	{
		/// <summary>
		/// A fixed step taken from targetFrameRate: 1/60 when it is unset and 1/30 at 30. Unity
		/// uses the measured frame time instead, so here the clock is exact and repeatable.
		/// </summary>
		public static float deltaTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
		public static float realtimeSinceStartup => Engine.time;
	}

	public enum KeyCode { Escape }

	/// <summary>The frame's input, set by the host's part; presses and keys last one frame.</summary>
	public static class Input
	{
		public static int touchCount;
		public static Vector3 mousePosition;
		static bool held, down, up;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

		public static void SetMouseButton(bool pressed)
		{
			if (pressed != held) { down |= pressed; up |= !pressed; }
			held = pressed;
		}

		public static void PressKey(KeyCode key) => keys.Add(key);

		internal static void EndFrame(bool releaseAll = false)
		{
			held &= !releaseAll;
			down = up = false;
			keys.Clear();
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// Ignored in this stub. Unity adds the required component when the script is added, so
		/// here the scene must add such components itself.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public class ExecuteInEditMode : Attribute { }

	/// <summary>Binds to the loaded .NET class of the Java class's full name; a missing one throws.</summary>
	public class AndroidJavaClass
	{
		readonly Type type;

		public AndroidJavaClass(string className)
		{
			type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
				?? throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
		}

		public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args);
		public T CallStatic<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);

		object Invoke(string methodName, object[] args)
		{
			try { return type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static).Invoke(null, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		UnityAction calls;
		public void AddListener(UnityAction call) => calls += call;
		public void RemoveAllListeners() => calls = null;
		public void Invoke() => calls?.Invoke();
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;
		public GameObject currentSelectedGameObject;

		void OnEnable() => current = this;

		/// <summary>A pointer hits an active object whose Graphic is a raycast target, unless a
		/// CanvasGroup at or above it blocks raycasts.</summary>
		public static bool Hits(GameObject target)
		{
			// No ray is cast in this stub: any active raycast-target Graphic counts as hit,
			// wherever it is and whatever covers it. Unity tests the pointer position against the
			// graphics.
			if (target == null || !target.activeInHierarchy) return false;
			var graphic = target.GetComponent<UI.Graphic>();
			if (graphic == null || !graphic.raycastTarget) return false;
			for (var t = target.transform; t != null; t = t.parent)
			{
				var group = t.GetComponent<CanvasGroup>();
				if (group != null && !group.blocksRaycasts) return false;
			}
			return true;
		}

		/// <summary>Sends one event to every handler of it on the object.</summary>
		public static void Send<T>(GameObject target, Action<T> call)
		{
			foreach (var handler in target.components.OfType<T>().ToArray()) call(handler);
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public Material material;
		public bool raycastTarget = true;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public UnityEvent onClick = new UnityEvent();
		public Image image => GetComponent<Image>();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (interactable && isActiveAndEnabled) onClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		float current;
		/// <summary>
		/// Always clamped to 0 to 1 in this stub, which has no minValue or maxValue. In Unity the
		/// range is minValue to maxValue, which is 0 to 1 only by default.
		/// </summary>
		public float value { get => current; set => current = Mathf.Clamp01(value); }
		public RectTransform handleRect;
	}

	public class LayoutElement : MonoBehaviour
	{
		public float minWidth, minHeight, preferredWidth, preferredHeight;
	}
}
