// Stand-in for NGUI's NGUITools: the helpers for building and searching UI hierarchies.
using System.Collections.Generic;
using UnityEngine;

static public class NGUITools
{
	/// <summary>
	/// Instantiates prefab as a child of parent, at the parent's origin with no rotation, unit scale
	/// and the parent's layer.
	/// </summary>
	static public GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null) Attach(go, parent);
		return go;
	}

	/// <summary>
	/// Adds a new child object to go holding a sprite of the atlas, drawn above go's other widgets.
	/// </summary>
	static public UISprite AddSprite (GameObject go, UIAtlas atlas, string spriteName)
	{
		int depth = 0;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) depth = Mathf.Max(depth, w.depth + 1);

		GameObject child = new GameObject("Sprite");
		Attach(child, go);

		UISprite sprite = child.AddComponent<UISprite>();
		sprite.depth = depth;
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>
	/// Makes go a child of parent, placed as AddChild describes.
	/// </summary>
	static void Attach (GameObject go, GameObject parent)
	{
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	/// <summary>
	/// Every enabled T on an active object.
	/// </summary>
	static public T[] FindActive<T> () where T : Component
	{
		List<T> list = new List<T>();
		foreach (Object o in Object.FindObjectsOfType(typeof(T)))
		{
			T comp = o as T;
			if (comp == null || !comp.gameObject.activeInHierarchy) continue;
			Behaviour b = comp as Behaviour;
			if (b != null && !b.enabled) continue;
			list.Add(comp);
		}
		return list.ToArray();
	}

	/// <summary>
	/// The first T on go or on one of its parents.
	/// </summary>
	static public T FindInParents<T> (GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	static public bool GetActive (GameObject go) { return go != null && go.activeInHierarchy; }

	/// <summary>
	/// The object's path from its root, e.g. "UI Root/Panel/Button".
	/// </summary>
	static public string GetHierarchy (GameObject obj)
	{
		if (obj == null) return "";
		string path = obj.name;
		for (Transform t = obj.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	/// <summary>
	/// The children a grid or table lays out: the active ones, in child order.
	/// </summary>
	internal static List<Transform> ChildrenToLayOut (Transform parent)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform t = parent.GetChild(i);
			if (t != null && t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}
}
