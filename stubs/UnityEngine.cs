// Stand-in for the Unity engine (UnityEngine), which can't be had here: a plain scene of objects that
// runs the game's scripts as Unity does (lifecycle, messages, coroutines, box contacts, an Animator
// following a controller text file), driven one frame at a time by the host through Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string _name;
		internal bool destroyed;
		public virtual string name { get { return _name; } set { _name=value; } }

		static bool Gone(Object o){ return (object)o==null || o.destroyed; }
		public static bool operator ==(Object a, Object b){ return Gone(a)||Gone(b) ? Gone(a)&&Gone(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b){ return !(a==b); }

		/// <summary>
		/// This stub destroys at once, children first. Unity defers Destroy to the end of the
		/// current frame.
		/// </summary>
		public static void Destroy(Object o){
			GameObject g=o as GameObject;
			if(g!=null){
				foreach(Transform c in g.transform.children.ToArray()) Destroy(c.gameObject);
				foreach(Component c in g.components) c.destroyed=true;
				g.transform.parent=null;
				Engine.scene.Remove(g);
			}else if(o is Component){
				((Component)o).gameObject.components.Remove((Component)o);
			}
			o.destroyed=true;
		}

		// Copies the object with its components and children; references inside the copied tree point
		// at the copy, other field objects are shared. The copy joins the scene and wakes.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation){
			Dictionary<object, object> map=new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy=Copy((GameObject)original, map);
			foreach(object c in map.Values){
				for(Type t=c.GetType(); t!=null; t=t.BaseType)
					foreach(FieldInfo f in t.GetFields(BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.DeclaredOnly)){
						object v=f.GetValue(c), n;
						if(v!=null && map.TryGetValue(v, out n)) f.SetValue(c, n);
					}
				if(c is Transform) ((Transform)c).children=new List<Transform>();
			}
			foreach(object c in map.Values) if(c is Transform && ((Transform)c).parent!=null) ((Transform)c).parent.children.Add((Transform)c);
			copy.name=original.name+"(Clone)";
			copy.transform.position=position;
			foreach(object c in map.Values) if(c is GameObject) Engine.scene.Add((GameObject)c);
			copy.Wake();
			return copy;
		}

		static GameObject Copy(GameObject g, Dictionary<object, object> map){
			GameObject c=(GameObject)g.MemberwiseClone();
			map[g]=c;
			c.components=new List<Component>();
			foreach(Component k in g.components){
				Component kc=(Component)k.MemberwiseClone();
				map[k]=kc;
				c.components.Add(kc);
			}
			foreach(Transform t in g.transform.children) Copy(t.gameObject, map);
			return c;
		}

		public static void DontDestroyOnLoad(Object target){ ((target as GameObject) ?? ((Component)target).gameObject).kept=true; }

		public static T[] FindObjectsOfType<T>() where T : Object {
			return Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}
	}

	public class GameObject : Object {
		internal List<Component> components=new List<Component>();
		public Transform transform;
		public int layer;
		bool active=true;
		internal bool kept;

		public GameObject(string name){
			this.name=name;
			transform=AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public bool activeSelf { get { return active; } }
		internal bool activeInHierarchy { get { return active && Engine.scene.Contains(this) && (transform.parent==null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Activation here only runs Awake. Unity also calls OnEnable on activation and OnDisable
		/// on deactivation.
		/// </summary>
		public void SetActive(bool value){
			active=value;
			if(value) Wake();
		}

		internal void Wake(){
			if(!activeInHierarchy) return;
			foreach(MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
				if(!b.awoken && !b.destroyed){ b.awoken=true; Engine.Call(b, "Awake", null); }
			foreach(Transform c in transform.children.ToArray()) c.gameObject.Wake();
		}

		public T AddComponent<T>() where T : Component {
			T c=Activator.CreateInstance<T>();
			c.gameObject=this;
			components.Add(c);
			Wake();
			return c;
		}

		public T GetComponent<T>(){ return components.OfType<T>().FirstOrDefault(); }

		/// <summary>
		/// A message that no script handles is silently dropped here. Unity's default option,
		/// RequireReceiver, logs an error instead.
		/// </summary>
		public void SendMessage(string methodName, object value=null){
			if(!activeInHierarchy) return;
			foreach(MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) Engine.Call(b, methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name=value; } }
		public T GetComponent<T>(){ return gameObject.GetComponent<T>(); }
		/// <summary>
		/// Inactive children are searched as well. Unity's GetComponentInChildren skips them unless
		/// includeInactive is true.
		/// </summary>
		public T GetComponentInChildren<T>(){
			T c=GetComponent<T>();
			foreach(Transform t in transform.children) if(c==null) c=t.GetComponentInChildren<T>();
			return c;
		}
		public void SendMessage(string methodName, object value=null){ gameObject.SendMessage(methodName, value); }
	}

	public class Transform : Component {
		/// <summary>
		/// Position is a plain world field here, so moving a parent leaves its children in place.
		/// In Unity, children follow their parent's transform.
		/// </summary>
		public Vector3 position;
		public Vector3 localScale=Vector3.one;
		public Vector3 forward=Vector3.forward;
		Transform _parent;
		internal List<Transform> children=new List<Transform>();
		public Transform parent {
			get { return _parent; }
			set { if(_parent!=null) _parent.children.Remove(this); _parent=value; if(value!=null) value.children.Add(this); }
		}
		public Transform root { get { return parent==null ? this : parent.root; } }
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;
		public void StartCoroutine(IEnumerator routine){ Engine.Resume(new Engine.Routine { owner=this, body=routine }); }
		public static void print(object message){ Debug.Log(message); }
	}

	/// <summary>What is not Unity's: the host's call that runs one frame.</summary>
	public static class Engine {
		internal class Routine { public MonoBehaviour owner; public IEnumerator body; public float at; public int frame; }
		internal static List<GameObject> scene=new List<GameObject>();
		static List<Routine> routines=new List<Routine>();
		static HashSet<(Collider, Collider)> contacts=new HashSet<(Collider, Collider)>();
		static Dictionary<(Type, string), MethodInfo> methods=new Dictionary<(Type, string), MethodInfo>();
		static double clock;
		static int frame;

		internal static object Call(MonoBehaviour b, string name, object arg){
			MethodInfo m;
			if(!methods.TryGetValue((b.GetType(), name), out m)){
				for(Type t=b.GetType(); m==null && t!=typeof(MonoBehaviour); t=t.BaseType)
					m=t.GetMethods(BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name==name && x.GetParameters().Length<2);
				methods[(b.GetType(), name)]=m;
			}
			if(m==null) return null;
			try{
				return m.Invoke(b, m.GetParameters().Length==0 ? null : new object[] { arg });
			}catch(TargetInvocationException e){
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal static void Resume(Routine r){
			routines.Remove(r);
			if(!r.body.MoveNext()) return;
			WaitForSeconds w=r.body.Current as WaitForSeconds;
			r.at=w==null ? 0 : Time.time+w.seconds;
			r.frame=frame;
			routines.Add(r);
		}

		internal static void Clear(){
			foreach(GameObject g in scene.ToArray()) if(!g.kept) Object.Destroy(g);
			routines.Clear();
			contacts.Clear();
		}

		static bool IsLive(Component c){ return !c.destroyed && c.gameObject.activeInHierarchy; }

		public static void Step(float deltaTime){
			frame++;
			clock+=deltaTime;
			Time.time=(float)clock;
			Time.deltaTime=deltaTime;
			Input.NextFrame();

			BoxCollider[] boxes=Object.FindObjectsOfType<BoxCollider>();
			HashSet<(Collider, Collider)> now=new HashSet<(Collider, Collider)>();
			for(int i=0; i<boxes.Length; i++)
				for(int j=i+1; j<boxes.Length; j++)
					if(boxes[i].gameObject!=boxes[j].gameObject && boxes[i].Overlaps(boxes[j])){
						// Any two overlapping boxes get OnCollisionEnter here, with or without a
						// Rigidbody. Unity sends collision messages only when at least one of the
						// pair has a non-kinematic Rigidbody.
						now.Add((boxes[i], boxes[j]));
						if(contacts.Contains((boxes[i], boxes[j]))) continue;
						boxes[i].SendMessage("OnCollisionEnter", new Collision { gameObject=boxes[j].gameObject });
						boxes[j].SendMessage("OnCollisionEnter", new Collision { gameObject=boxes[i].gameObject });
					}
			contacts=now;

			foreach(MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>()){
				if(!IsLive(b)) continue;
				if(!b.started){
					b.started=true;
					IEnumerator r=Call(b, "Start", null) as IEnumerator;
					if(r!=null) b.StartCoroutine(r);
				}
				if(IsLive(b)) Call(b, "Update", null);
			}

			foreach(Routine r in routines.ToArray()){
				if(!IsLive(r.owner)) routines.Remove(r);
				else if(r.frame<frame && Time.time>=r.at) Resume(r);
			}

			foreach(Animator a in Object.FindObjectsOfType<Animator>()){
				if(!IsLive(a)) continue;
				a.Step();
				a.gameObject.SendMessage("OnAnimatorMove");
			}
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Debug {
		public static void Log(object message){ Console.WriteLine(message); }
		public static void LogWarning(object message){ Console.WriteLine("WARNING: "+message); }
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds(float seconds){ this.seconds=seconds; }
	}

	/// <summary>The host holds or lets go of buttons; Down and Up hold for the frame after the change.</summary>
	public static class Input {
		static HashSet<string> held=new HashSet<string>(), last=new HashSet<string>(), down=new HashSet<string>(), up=new HashSet<string>();
		public static void SetButton(string buttonName, bool isHeld){ if(isHeld) held.Add(buttonName); else held.Remove(buttonName); }
		internal static void NextFrame(){
			down=new HashSet<string>(held.Except(last));
			up=new HashSet<string>(last.Except(held));
			last=new HashSet<string>(held);
		}
		public static bool GetButtonDown(string buttonName){ return down.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName){ return up.Contains(buttonName); }
	}

	public static class Application {
		public static string loadedLevelName;
		/// <summary>No scenes to load: records the name and clears the current scene but for the objects kept.</summary>
		public static void LoadLevel(string name){
			loadedLevelName=name;
			Engine.Clear();
		}
	}

	/// <summary>Prefabs the host registers, as a Resources folder holds them: out of the scene, never awake.</summary>
	public static class Resources {
		static Dictionary<string, GameObject> prefabs=new Dictionary<string, GameObject>();
		public static void Add(GameObject prefab){
			Engine.scene.Remove(prefab);
			prefabs[prefab.name]=prefab;
		}
		/// <summary>
		/// A missing name throws KeyNotFoundException here. Unity's Resources.Load returns null.
		/// </summary>
		public static Object Load(string path){ return prefabs[path]; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z){ this.x=x; this.y=y; this.z=z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b){ return new Vector3(a.x+b.x, a.y+b.y, a.z+b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b){ return new Vector3(a.x-b.x, a.y-b.y, a.z-b.z); }
		public static Vector3 operator *(Vector3 a, float d){ return new Vector3(a.x*d, a.y*d, a.z*d); }
		public static Vector3 operator *(float d, Vector3 a){ return a*d; }
		public float magnitude { get { return (float)Math.Sqrt(x*x+y*y+z*z); } }
		public Vector3 normalized { get { float m=magnitude; return m>1e-5f ? this*(1/m) : zero; } }
		public void Normalize(){ this=normalized; }
		public static float Distance(Vector3 a, Vector3 b){ return (a-b).magnitude; }
		public static float Angle(Vector3 from, Vector3 to){
			float m=from.magnitude*to.magnitude;
			if(m<1e-10f) return 0;
			return (float)(Math.Acos(Math.Clamp((from.x*to.x+from.y*to.y+from.z*to.z)/m, -1, 1))*180/Math.PI);
		}
		public override string ToString(){ return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Quaternion {
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public static class Mathf {
		public static float Abs(float f){ return Math.Abs(f); }
		public static float Clamp(float value, float min, float max){ return Math.Clamp(value, min, max); }
	}

	public struct LayerMask {
		public int value;
		static Dictionary<string, int> layers=new Dictionary<string, int>();
		/// <summary>Layers 0-7 are Unity's own; each new name gets the next free one.</summary>
		public static int NameToLayer(string layerName){
			int l;
			// An unknown name gets the next free layer here, from 8 up. Unity returns -1 for a
			// layer that is not defined.
			if(!layers.TryGetValue(layerName, out l)) layers[layerName]=l=8+layers.Count;
			return l;
		}
	}

	public class Collider : Component { }

	/// <summary>An axis-aligned box of the given size centred on the object's position.</summary>
	public class BoxCollider : Collider {
		public Vector3 size=Vector3.one;
		internal float[] Lo { get { Vector3 v=transform.position-size*0.5f; return new[] { v.x, v.y, v.z }; } }
		internal float[] Hi { get { Vector3 v=transform.position+size*0.5f; return new[] { v.x, v.y, v.z }; } }
		internal bool Overlaps(BoxCollider o){
			// Rotation and localScale are ignored. Unity scales and rotates a box collider with
			// its transform.
			for(int i=0; i<3; i++) if(Lo[i]>o.Hi[i] || o.Lo[i]>Hi[i]) return false;
			return true;
		}
		/// <summary>How far along the ray it enters the box, or -1.</summary>
		internal float Enter(Vector3 origin, Vector3 direction){
			float near=0, far=float.MaxValue;
			float[] o={ origin.x, origin.y, origin.z }, d={ direction.x, direction.y, direction.z }, lo=Lo, hi=Hi;
			for(int i=0; i<3; i++){
				if(Math.Abs(d[i])<1e-8f){ if(o[i]<lo[i] || o[i]>hi[i]) return -1; continue; }
				float a=(lo[i]-o[i])/d[i], b=(hi[i]-o[i])/d[i];
				near=Math.Max(near, Math.Min(a, b));
				far=Math.Min(far, Math.Max(a, b));
			}
			return near<=far ? near : -1;
		}
		internal float Distance(Vector3 point){
			float[] p={ point.x, point.y, point.z }, lo=Lo, hi=Hi;
			return (float)Math.Sqrt(Enumerable.Range(0, 3).Sum(i => Math.Pow(p[i]-Math.Clamp(p[i], lo[i], hi[i]), 2)));
		}
	}

	public struct RaycastHit { public Collider collider; }

	public class Collision { public GameObject gameObject; }

	public static class Physics {
		static IEnumerable<BoxCollider> OnLayers(int mask){ return Object.FindObjectsOfType<BoxCollider>().Where(b => (mask&(1<<b.gameObject.layer))!=0); }

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask){
			return OnLayers(layerMask).Where(b => b.Distance(position)<=radius).ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask){
			hitInfo=new RaycastHit();
			float best=maxDistance;
			foreach(BoxCollider b in OnLayers(layerMask)){
				float t=b.Enter(origin, direction.normalized);
				if(t>=0 && t<=best){ best=t; hitInfo.collider=b; }
			}
			return hitInfo.collider!=null;
		}
	}

	/// <summary>
	/// Nothing integrates velocity, gravity or torque; they are only stored. Unity's physics moves
	/// the body.
	/// </summary>
	public class Rigidbody : Component {
		public bool useGravity=true;
		public Vector3 velocity, angularVelocity;
		public void AddTorque(float x, float y, float z){ angularVelocity+=new Vector3(x, y, z); }
	}

	public class Material : Object {
		public Material(string name){ this.name=name; }
	}

	public class Renderer : Component { public Material sharedMaterial; }

	public struct AnimatorStateInfo {
		internal string state;
		public int nameHash { get { return state.GetHashCode(); } }
		public bool IsName(string name){ return name=="Base Layer."+state || name==state; }
	}

	/// <summary>Follows a controller text file, one transition a line: "From > To: Cond !Cond"; "Any" is every
	/// state, the first state named is the entry state. Each frame it takes the first transition that holds.</summary>
	public class Animator : Component {
		public string runtimeAnimatorController;
		Dictionary<string, object> parameters;
		List<string[]> transitions;
		string state="";

		// Made on first use, so that copies of a prefab do not share them.
		Dictionary<string, object> Parameters { get { return parameters ?? (parameters=new Dictionary<string, object>()); } }
		public void SetBool(string name, bool value){ Parameters[name]=value; }
		public void SetFloat(string name, float value){ Parameters[name]=value; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex){ return new AnimatorStateInfo { state=state }; }

		internal void Step(){
			if(runtimeAnimatorController==null) return;
			if(transitions==null){
				transitions=File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, runtimeAnimatorController))
					.Where(l => l.Contains('>')).Select(l => l.Replace(">", " ").Replace(":", " ").Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToList();
				state=transitions[0][0];
			}
			foreach(string[] t in transitions){
				if(t[0]!=state && !(t[0]=="Any" && t[1]!=state)) continue;
				if(t.Skip(2).All(c => c.StartsWith("!") ? !Get(c.Substring(1)) : Get(c))){
					state=t[1];
					return;
				}
			}
		}

		bool Get(string name){ object b; return Parameters.TryGetValue(name, out b) && b is bool && (bool)b; }
	}
}
