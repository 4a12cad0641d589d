// Stand-in for the Unity engine's Object base class (UnityEngine): null check, Instantiate, Destroy, Find, written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {
	}

	public class Object {
		string _name = "";
		internal bool _destroyed;

		public string name {
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() {
			return _name;
		}

		internal virtual void SetName(string value) {
			_name = value;
		}

		static bool IsNull(Object o) {
			return (object)o == null || o._destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			if (other == null) {
				return _destroyed;
			}
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() {
			return RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString() {
			return name + " (" + GetType().Name + ")";
		}

		public static Object Instantiate(Object original) {
			return Cloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Cloner.Clone(original, position, rotation);
		}

		public static void Destroy(Object obj) {
			Engine.QueueDestroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t) {
			Engine.QueueDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) {
				go.transform.root.gameObject._dontDestroy = true;
			}
		}

		public static Object FindObjectOfType(Type type) {
			return Engine.FindObjects(type).FirstOrDefault();
		}

		public static Object[] FindObjectsOfType(Type type) {
			return Engine.FindObjects(type).ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object {
			return (T)Engine.FindObjects(typeof(T)).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return Engine.FindObjects(typeof(T)).Cast<T>().ToArray();
		}
	}

	// Deep copy of a GameObject hierarchy: serializable fields copied, references into the copy remapped.
	static class Cloner {
		static readonly Dictionary<Type, FieldInfo[]> _fieldCache = new Dictionary<Type, FieldInfo[]>();

		public static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			if (original == null) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				Object copy = (Object)CopyPlainObject(original);
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = CreateTree(source, null, map);
			foreach (var pair in map) {
				if (pair.Key is Component c) {
					CopyFields(c, pair.Value, c.GetType(), map, 0);
				}
			}
			clone.name = source.name + "(Clone)";
			Transform t = clone.transform;
			t.SetParentRaw(null);
			t.position = position ?? source.transform.position;
			t.rotation = rotation ?? source.transform.rotation;
			t.localScale = source.transform.localScale;
			clone._asset = false;
			Engine.ActivateNew(clone);
			return map[original];
		}

		static object CopyPlainObject(Object original) {
			var m = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			var copy = (Object)m.Invoke(original, null);
			copy._destroyed = false;
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CreateTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			var go = new GameObject(source.name);
			go._asset = parent == null;
			go._activeSelf = source._activeSelf;
			go.tag = source.tag;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) {
				go.transform.SetParentRaw(parent);
			}
			foreach (Component c in source._components) {
				if (c is Transform) {
					continue;
				}
				map[c] = go.AddComponentRaw(c.GetType());
			}
			foreach (Transform child in source.transform._children.ToArray()) {
				CreateTree(child.gameObject, go.transform, map);
			}
			return go;
		}

		static FieldInfo[] SerializedFields(Type type) {
			lock (_fieldCache) {
				if (_fieldCache.TryGetValue(type, out var fields)) {
					return fields;
				}
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) {
							continue;
						}
						if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) {
							list.Add(f);
						}
					}
				}
				fields = list.ToArray();
				_fieldCache[type] = fields;
				return fields;
			}
		}

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth) {
			foreach (var f in SerializedFields(type)) {
				object value = f.GetValue(from);
				if (TryCopyValue(value, f.FieldType, map, depth, out object copy)) {
					f.SetValue(to, copy);
				}
			}
		}

		// False when the type is not one the engine serializes: the copy then keeps its constructor's value.
		static bool TryCopyValue(object value, Type type, Dictionary<Object, Object> map, int depth, out object copy) {
			copy = null;
			if (type.IsValueType || type == typeof(string)) {
				copy = value;
				return true;
			}
			if (typeof(Object).IsAssignableFrom(type)) {
				var o = value as Object;
				copy = o != null && map.TryGetValue(o, out Object mapped) ? mapped : value;
				return true;
			}
			if (typeof(Delegate).IsAssignableFrom(type) || depth > 7) {
				return false;
			}
			if (type.IsArray) {
				if (type.GetArrayRank() != 1) {
					return false;
				}
				Type et = type.GetElementType();
				if (value == null) {
					return true;
				}
				var src = (Array)value;
				var dst = Array.CreateInstance(et, src.Length);
				for (int i = 0; i < src.Length; i++) {
					if (!TryCopyValue(src.GetValue(i), et, map, depth + 1, out object e)) {
						return false;
					}
					dst.SetValue(e, i);
				}
				copy = dst;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				Type et = type.GetGenericArguments()[0];
				if (value == null) {
					return true;
				}
				var dst = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) {
					if (!TryCopyValue(item, et, map, depth + 1, out object e)) {
						return false;
					}
					dst.Add(e);
				}
				copy = dst;
				return true;
			}
			if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)) {
				// A null field stays null in the clone. Unity's serializer cannot store null for a
				// Serializable class and gives the copy a fresh instance instead.
				if (value == null) {
					return true;
				}
				// The copy is built from the value's runtime type, so a subclass keeps its own
				// fields. Unity's serializer uses the field's declared type instead and drops the
				// derived part.
				Type rt = value.GetType();
				object inst = rt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(rt, true) : RuntimeHelpers.GetUninitializedObject(rt);
				CopyFields(value, inst, rt, map, depth + 1);
				copy = inst;
				return true;
			}
			return false;
		}
	}
}
