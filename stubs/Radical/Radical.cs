// Stand-in for the Radical utility library: static GameObject/Transform helpers and the GameObject extension methods the scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Radical
{
	/// <summary>Puts child under parent, keeping its local position, rotation and scale.</summary>
	public static void SetParent(GameObject child, GameObject parent)
	{
		Transform t = child.transform;
		Vector3 position = t.localPosition;
		Quaternion rotation = t.localRotation;
		Vector3 scale = t.localScale;
		t.parent = parent == null ? null : parent.transform;
		t.localPosition = position;
		t.localRotation = rotation;
		t.localScale = scale;
	}

	/// <summary>Destroys every component of the given type (or a subtype) on the object.</summary>
	public static void RemoveComponent(GameObject gameObject, Type type)
	{
		foreach (Component component in gameObject.GetComponents(type)) UnityEngine.Object.Destroy(component);
	}

	/// <summary>Activates every object below root, at any depth.</summary>
	public static void ActivateChildren(Transform root)
	{
		for (int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild(i);
			child.gameObject.SetActive(true);
			ActivateChildren(child);
		}
	}

	/// <summary>The item with the smallest key (the first of equal ones); default(T) for no items.</summary>
	public static T MinBy<T, TKey>(IEnumerable<T> items, Func<T, TKey> key) where TKey : IComparable<TKey>
	{
		T best = default(T);
		TKey bestKey = default(TKey);
		bool any = false;
		foreach (T item in items)
		{
			TKey k = key(item);
			if (!any || k.CompareTo(bestKey) < 0)
			{
				best = item;
				bestKey = k;
				any = true;
			}
		}
		return best;
	}

	/// <summary>The T component of the first object named name below root (depth first, inactive ones too), or null.</summary>
	public static T Find<T>(GameObject root, string name) where T : Component
	{
		foreach (T component in root.GetComponentsInChildren<T>(true))
			if (component.gameObject != root && component.gameObject.name == name) return component;
		return null;
	}
}

public static class RadicalExtensions
{
	/// <summary>All T components on the object and below it, inactive ones included.</summary>
	public static T[] GetAllComponentsInChildren<T>(this GameObject gameObject) where T : Component
	{
		return gameObject.GetComponentsInChildren<T>(true);
	}

	public static void SetParent(this GameObject child, GameObject parent)
	{
		Radical.SetParent(child, parent);
	}
}
