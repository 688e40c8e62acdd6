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
		public string Category { get; private set; }

		public ActionCategoryAttribute(string category)
		{
			Category = category;
		}

		public ActionCategoryAttribute(ActionCategory category)
		{
			Category = category.ToString();
		}
	}

	// Only action files use [Tooltip]; they sit in namespace HutongGames.PlayMaker.Actions, so this
	// type is found before UnityEngine.TooltipAttribute and the two do not clash.
	public sealed class TooltipAttribute : Attribute
	{
		public string Text { get; private set; }

		public TooltipAttribute(string text)
		{
			Text = text;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class CheckForComponentAttribute : Attribute
	{
		public Type Type { get; private set; }

		public CheckForComponentAttribute(Type type)
		{
			Type = type;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class UIHintAttribute : Attribute
	{
		public UIHint Hint { get; private set; }

		public UIHintAttribute(UIHint hint)
		{
			Hint = hint;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HasFloatSliderAttribute : Attribute
	{
		public float MinValue { get; private set; }
		public float MaxValue { get; private set; }

		public HasFloatSliderAttribute(float minValue, float maxValue)
		{
			MinValue = minValue;
			MaxValue = maxValue;
		}
	}
}
