// Stand-in for Unity's engine: Object.Instantiate's deep copy of a GameObject hierarchy with reference re-pointing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null) return CloneAsset(original);
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyTree(srcGo, null, map, pairs);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			copy.name = srcGo.name + "(Clone)";
			Transform st = srcGo.transform, ct = copy.transform;
			ct.localPosition = pos ?? st.position;
			ct.localRotation = rot ?? st.rotation;
			Engine.RefreshHierarchy(copy);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name);
			dst.activeSelfFlag = src.activeSelfFlag;
			dst.layer = src.layer; dst.tag = src.tag;
			map[src] = dst; map[src.transform] = dst.transform;
			if (parent != null) { dst.transform.SetParentRaw(parent); }
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.isDestroyed) continue;
				Component n = Engine.CreateComponent(dst, c.GetType());
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in src.transform.children) CopyTree(child.gameObject, dst.transform, map, pairs);
			return dst;
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		// Fields of the object's own types that Unity would serialise; the engine's bookkeeping in
		// Object/Component/MonoBehaviour/Transform is left alone.
		static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> l;
			if (fieldCache.TryGetValue(type, out l)) return l;
			l = new List<FieldInfo>();
			// Private fields are copied even without SerializeField; Unity's Instantiate copies
			// only public fields and those marked SerializeField.
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
					if (!f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !typeof(Delegate).IsAssignableFrom(f.FieldType)) l.Add(f);
			return fieldCache[type] = l;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, CloneValue(f.GetValue(src), map));
		}

		static object CloneValue(object v, Dictionary<object, object> map)
		{
			// Null stays null, where Unity's serialisation fills a null field of a serializable
			// class with a new instance.
			if (v == null || v is string) return v;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			if (t.IsValueType) return v;
			// An array, list or class met twice is copied once and the copies stay shared; Unity's
			// serialisation copies each reference apart.
			if (map.TryGetValue(v, out mapped)) return mapped;
			if (t.IsArray)
			{
				Array a = (Array)v;
				// Unity does not serialise multidimensional arrays; here they get a shallow copy.
				if (a.Rank != 1) return a.Clone();
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object x in (IList)v) n.Add(CloneValue(x, map));
				return n;
			}
			// Serializable classes of this assembly are copied by value, as Unity serialises them.
			if (t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly == typeof(Object).Assembly)
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}
	}
}
