// Stand-in for the game engine (UnityEngine): objects, components and behaviours with the
// lifecycle, messages, cloning and coroutines the engine gives these scripts. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

	public class Object {

		internal bool destroyed;
		string objectName;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b){
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b){
			return !(a == b);
		}

		public static implicit operator bool(Object o){
			return o != null;
		}

		/// <summary>
		/// Destruction takes effect at once here, so the object compares equal to null right after
		/// the call. Unity defers it to the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj){
			if(obj == null){
				return;
			}
			GameObject gameObject = obj as GameObject;
			if(!ReferenceEquals(gameObject, null)){
				gameObject.DestroyTree();
				gameObject.transform.SetParent(null);
				return;
			}
			Component component = (Component)obj;
			// A Transform is silently left alone here. Unity refuses as well, but logs an error.
			if(component is Transform){
				return;
			}
			Host.Retire(component);
			component.gameObject.components.Remove(component);
		}

		public static void DontDestroyOnLoad(Object target){
			Transform t = target is GameObject ? ((GameObject)target).transform : ((Component)target).transform;
			while(!ReferenceEquals(t.parent, null)){
				t = t.parent;
			}
			t.gameObject.keep = true;
		}

		// Clones a GameObject with its children and components; references inside the original
		// point at the clone's counterparts. For a component, returns the clone's component.
		public static Object Instantiate(Object original){
			GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = source.CloneTree(map);
			clone.name = source.name + "(Clone)";
			foreach(KeyValuePair<Object, Object> pair in map){
				if(!(pair.Key is Component) || pair.Key is Transform){
					continue;
				}
				// Only public, non-readonly fields are copied. Unity also copies private fields
				// marked [SerializeField].
				foreach(FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)){
					if(field.IsInitOnly){
						continue;
					}
					object value = field.GetValue(pair.Key);
					Object reference = value as Object;
					if(!ReferenceEquals(reference, null) && map.ContainsKey(reference)){
						value = map[reference];
					}
					field.SetValue(pair.Value, value);
				}
			}
			Host.Refresh(clone);
			return map[original];
		}

		/// <summary>
		/// Only components on GameObjects that are still alive are found. Unity also returns assets
		/// and objects that are not components.
		/// </summary>
		public static Object[] FindObjectsOfTypeIncludingAssets(Type type){
			List<Component> found = GameObject.all.SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToList();
			Array result = Array.CreateInstance(type, found.Count);
			for(int i = 0; i < found.Count; i++){
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}
	}

	public enum SendMessageOptions {
		RequireReceiver,
		DontRequireReceiver,
	}

	public class GameObject : Object {

		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool keep;
		bool active = true;

		public GameObject() : this("New Game Object"){
		}

		public GameObject(string name){
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			all.Add(this);
		}

		public Transform transform { get; private set; }

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && !destroyed && (ReferenceEquals(transform.parent, null) || transform.parent.gameObject.activeInHierarchy); }
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public void SetActive(bool value){
			active = value;
			Host.Refresh(this);
		}

		public T GetComponent<T>() where T : Component {
			return (T)components.FirstOrDefault(c => c is T);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType){
			Component component = Attach(componentType);
			Host.Refresh(this);
			return component;
		}

		Component Attach(Type componentType){
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.gameObject = this;
			components.Add(component);
			if(component is MonoBehaviour){
				Serializer.Fill(component, 0);
			}
			return component;
		}

		// Calls the named method, private ones included, on every behaviour of an active object.
		public void SendMessage(string methodName, object value, SendMessageOptions options){
			bool received = false;
			if(activeInHierarchy){
				foreach(MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray()){
					received |= Host.Call(behaviour, methodName, value);
				}
			}
			if(!received && options == SendMessageOptions.RequireReceiver){
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		internal GameObject CloneTree(Dictionary<Object, Object> map){
			GameObject clone = new GameObject(name);
			clone.active = active;
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localScale = transform.localScale;
			map[this] = clone;
			map[transform] = clone.transform;
			foreach(Component component in components.Skip(1)){
				map[component] = clone.Attach(component.GetType());
			}
			foreach(Transform child in transform.children){
				child.gameObject.CloneTree(map).transform.SetParent(clone.transform);
			}
			return clone;
		}

		internal void DestroyTree(){
			foreach(Transform child in transform.children.ToArray()){
				child.gameObject.DestroyTree();
			}
			foreach(Component component in components){
				Host.Retire(component);
			}
			destroyed = true;
			all.Remove(this);
		}
	}

	public class Component : Object {

		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public Renderer renderer {
			get { return gameObject.renderer; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
	}

	public class MonoBehaviour : Behaviour {

		internal bool awoken;
		internal bool live;
		internal bool started;

		public void StartCoroutine(IEnumerator routine){
			Host.StartCoroutine(this, routine);
		}
	}

	public class Transform : Component, IEnumerable {

		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
			// The localPosition and localScale are kept as they are here. Unity keeps the world
			// position and adjusts the local values instead.
			set {
				SetParent(value);
				Host.Refresh(gameObject);
			}
		}

		internal void SetParent(Transform value){
			if(!ReferenceEquals(parentTransform, null)){
				parentTransform.children.Remove(this);
			}
			parentTransform = value;
			if(!ReferenceEquals(value, null)){
				value.children.Add(this);
			}
		}

		public IEnumerator GetEnumerator(){
			return children.ToList().GetEnumerator();
		}
	}

	// Public fields of list, array or [Serializable] class type start as empty instances, as the
	// engine's serializer leaves them.
	static class Serializer {

		internal static void Fill(object target, int depth){
			if(depth > 7){
				return;
			}
			foreach(FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)){
				Type type = field.FieldType;
				if(field.IsInitOnly || field.GetValue(target) != null){
					continue;
				}
				if(type.IsArray && type.GetArrayRank() == 1){
					field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
				}
				else if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)){
					field.SetValue(target, Activator.CreateInstance(type));
				}
				else if(type.IsClass && !type.IsArray && (type.Attributes & TypeAttributes.Serializable) != 0 && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)){
					object value = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
					Fill(value, depth + 1);
					field.SetValue(target, value);
				}
			}
		}
	}
}
