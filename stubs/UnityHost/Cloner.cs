// Stand-in for Unity's Instantiate: clones a hierarchy and copies serialized fields, pointing references inside the clone at the clone's copies.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityHost
{
	public static class Cloner
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Clone(Object original, Transform parent)
		{
			GameObject src = original is Component oc ? oc.gameObject : original as GameObject;
			if (src == null) return original;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = Copy(src, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component c) CopyFields(c, kv.Value, c.GetType(), map);
			if (parent != null) root.transform.SetParent(parent, false);
			Engine.ActiveChanged(root, false);
			return (Object)map[original];
		}

		static GameObject Copy(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name);
			go.active = src.active;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = (Component)System.Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				go.components.Add(n);
				if (n is MonoBehaviour mb) Engine.Register(mb);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cc = Copy(child.gameObject, map);
				cc.rectTransform._parent = go.rectTransform;
				go.rectTransform.children.Add(cc.rectTransform);
			}
			return go;
		}

		static bool IsStub(System.Type t) { return t.Assembly == typeof(Object).Assembly; }

		public static IEnumerable<FieldInfo> SerializedFields(System.Type type)
		{
			for (System.Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All))
				{
					if (f.IsNotSerialized || f.IsLiteral || f.IsInitOnly) continue;
					if (IsStub(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
				}
		}

		static void CopyFields(object from, object to, System.Type type, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(type))
			{
				if (!Serializable(f.FieldType)) continue;
				f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		static bool Serializable(System.Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t)) return false;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsDefined(typeof(System.SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(System.Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			System.Type t = v.GetType();
			if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (v is System.Array a)
			{
				System.Array n = System.Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList l)
			{
				IList n = (IList)System.Activator.CreateInstance(t);
				foreach (object o in l) n.Add(CopyValue(o, map));
				return n;
			}
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null
				? System.Activator.CreateInstance(t, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, copy, t, map);
			return copy;
		}

		// Sets a serialized field by name, as Unity's deserializer does for a prefab's private [SerializeField].
		public static void Set(object target, string field, object value)
		{
			for (System.Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, All);
				if (f != null) { f.SetValue(target, value); return; }
			}
			throw new System.MissingFieldException(target.GetType().Name, field);
		}
	}
}
