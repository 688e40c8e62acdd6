// Stand-in for the PlayMaker FSM plug-in: the editor attributes on actions and their fields (plain attributes).
using System;

namespace HutongGames.PlayMaker
{
	public enum ActionCategory
	{
		Animation,
		Character,
		Enemy,
		GameLogic,
		GUIControl,
		Input,
		Logic,
		Physics,
		ScriptControl,
		UnityObject
	}

	public enum UIHint
	{
		Animation,
		Behaviour,
		Variable
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		/// <summary>
		/// This stub discards the category; PlayMaker's attribute keeps it in a property.
		/// </summary>
		public ActionCategoryAttribute(string category) { }
		public ActionCategoryAttribute(ActionCategory category) { }
	}

	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string text) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class CheckForComponentAttribute : Attribute
	{
		public CheckForComponentAttribute(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class UIHintAttribute : Attribute
	{
		public UIHintAttribute(UIHint hint) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HasFloatSliderAttribute : Attribute
	{
		public HasFloatSliderAttribute(float minValue, float maxValue) { }
	}
}
