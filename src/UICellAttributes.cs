/*
 * Shows a row of icon-and-value pairs, using the first pair placed in the scene as the template.
 * widgetList alternates sprite and label, so pair n sits at indices 2n and 2n+1. A pair that does
 * not exist yet is cloned from the template and placed one offset past the matching widget of the
 * previous pair.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UICellAttributes : MonoBehaviour {
	public enum AttributeType {
		HP,
		Attack,
		Range,
		Heal,
		Defense
	}
	
	[SerializeField] string[] iconNameList = new string[] { "icon_hp_a", "icon_attack_a", "icon_range_a",
															"icon_heal_a", "icon_def_a" };
	[SerializeField] UISprite attIcon;
	[SerializeField] UILabel attLabel;
	
	List<UIWidget> widgetList;
	
	[SerializeField] private Vector3 offset = Vector3.zero;
	
	public Vector3 Offset {
		get { return offset; }
		set { offset = value; }
	}
	
	public void SetAttributes(string listString)
	{
		// Expects name,value pairs such as HP,120,Attack,35. An odd count sets nothing, and a name
		// that is not an AttributeType makes Enum.Parse throw.
		string[] itemList = listString.Split(new char[]{','});
		if(itemList.Length % 2 == 1) {
			return;
		}
		
		for(int i=0; i<itemList.Length; i+=2) {
			SetAttribute(i / 2, (AttributeType)Enum.Parse(typeof(AttributeType), itemList[i]), itemList[i+1]);
		}
	}
	
	public void SetAttributes(params int[] list)
	{
		if(list.Length % 2 == 1) {
			return;
		}
		
		for(int i=0; i<list.Length; i+=2) {
			// Values alternate type number and amount, so 0,120 gives the HP icon with the text
			// 120.
			SetAttribute(i / 2, (AttributeType)list[i], list[i + 1].ToString());
		}
	}
	
	public void SetAttribute(int index, AttributeType type, string labelValue)
	{
		if(widgetList == null) {
			NewWidgetList();
		}
		// An existing pair is reused; otherwise two widgets are appended. New widgets always go at
		// the end, so index should be at most the current pair count.
		if(widgetList.Count/2 > index) {
			(widgetList[index * 2] as UISprite).spriteName = iconNameList[(int)type];
			(widgetList[index * 2 + 1] as UILabel).text = labelValue;
		} else {
			(widgetList[AddWidget()] as UISprite).spriteName = iconNameList[(int)type];
			(widgetList[AddWidget()] as UILabel).text = labelValue;
		}
	}
	
	public void NewWidgetList()
	{
		widgetList = new List<UIWidget>();
		widgetList.Add(attIcon);
		widgetList.Add(attLabel);
	}
	
	public int AddWidget()
	{
		int count = widgetList.Count;
		if(count % 2 == 0) {
			UISprite sprite = Instantiate(attIcon) as UISprite;
			sprite.gameObject.SetParent(gameObject);
	        sprite.cachedTransform.localScale = Vector3.one;
			// count-2 is the same kind of widget in the previous pair, so each clone sits one
			// offset further along.
			sprite.cachedTransform.localPosition = widgetList[count-2].cachedTransform.localPosition + offset;
			widgetList.Add(sprite);
		} else {
			UILabel label = Instantiate(attLabel) as UILabel;
			label.gameObject.SetParent(gameObject);
	        label.cachedTransform.localScale = Vector3.one;
			label.cachedTransform.localPosition = widgetList[count-2].cachedTransform.localPosition + offset;
			widgetList.Add(label);
		}
		return widgetList.Count - 1;
	}
}
