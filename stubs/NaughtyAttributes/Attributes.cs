// Stand-in for NaughtyAttributes' inspector attributes and enums (NaughtyAttributes.Core); they only mark members, nothing reads them at run time.
using System;
using UnityEngine;

namespace NaughtyAttributes
{
    public enum EColor { Clear, White, Black, Gray, Red, Pink, Orange, Yellow, Green, Blue, Indigo, Violet }
    public enum EButtonEnableMode { Always, Editor, Playmode }
    public enum EConditionOperator { And, Or }
    public enum EInfoBoxType { Normal, Warning, Error }

    /// <summary>
    /// Every attribute here derives straight from System.Attribute. In NaughtyAttributes the drawer
    /// attributes derive, through the library's drawer base, from Unity's PropertyAttribute, which
    /// Unity's property drawers look up.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class LabelAttribute : Attribute { public string Label; public LabelAttribute(string label) { Label = label; } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class AllowNestingAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ReorderableListAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class EnumFlagsAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ResizableTextAreaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ShowNonSerializedFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ShowNativePropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ButtonAttribute : Attribute
    {
        public string Text; public EButtonEnableMode SelectedEnableMode;
        public ButtonAttribute(string text = null, EButtonEnableMode enabledMode = EButtonEnableMode.Always) { Text = text; SelectedEnableMode = enabledMode; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
    public class BoxGroupAttribute : Attribute { public string Name; public BoxGroupAttribute(string name = "") { Name = name; } }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
    public class FoldoutAttribute : Attribute { public string Name; public FoldoutAttribute(string name) { Name = name; } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class RequiredAttribute : Attribute { public string Message; public RequiredAttribute(string message = null) { Message = message; } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class HorizontalLineAttribute : Attribute
    {
        public float Height; public EColor Color;
        public HorizontalLineAttribute(float height = 2f, EColor color = EColor.Gray) { Height = height; Color = color; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class MinValueAttribute : Attribute { public float MinValue; public MinValueAttribute(float minValue) { MinValue = minValue; } public MinValueAttribute(int minValue) { MinValue = minValue; } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class MaxValueAttribute : Attribute { public float MaxValue; public MaxValueAttribute(float maxValue) { MaxValue = maxValue; } public MaxValueAttribute(int maxValue) { MaxValue = maxValue; } }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
    public class InfoBoxAttribute : Attribute
    {
        public string Text; public EInfoBoxType Type;
        public InfoBoxAttribute(string text, EInfoBoxType type = EInfoBoxType.Normal) { Text = text; Type = type; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ShowAssetPreviewAttribute : Attribute
    {
        public int Width, Height;
        public ShowAssetPreviewAttribute(int width = 64, int height = 64) { Width = width; Height = height; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class ValidateInputAttribute : Attribute
    {
        public string CallbackName, Message;
        public ValidateInputAttribute(string callbackName, string message = null) { CallbackName = callbackName; Message = message; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ProgressBarAttribute : Attribute
    {
        public string Name, MaxValueName; public float MaxValue; public EColor Color;
        public ProgressBarAttribute(string name, float maxValue, EColor color = EColor.Blue) { Name = name; MaxValue = maxValue; Color = color; }
        public ProgressBarAttribute(string name, string maxValueName, EColor color = EColor.Blue) { Name = name; MaxValueName = maxValueName; Color = color; }
        public ProgressBarAttribute(float maxValue, EColor color = EColor.Blue) : this("", maxValue, color) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class OnValueChangedAttribute : Attribute { public string CallbackName; public OnValueChangedAttribute(string callbackName) { CallbackName = callbackName; } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class DropdownAttribute : Attribute { public string ValuesName; public DropdownAttribute(string valuesName) { ValuesName = valuesName; } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class CurveRangeAttribute : Attribute
    {
        public Vector2 Min, Max; public EColor Color;
        public CurveRangeAttribute(Vector2 min, Vector2 max, EColor color = EColor.Clear) { Min = min; Max = max; Color = color; }
        public CurveRangeAttribute(float minX, float minY, float maxX, float maxY, EColor color = EColor.Clear) : this(new Vector2(minX, minY), new Vector2(maxX, maxY), color) { }
    }

    /// <summary>Base of ShowIf/HideIf/EnableIf/DisableIf: conditions are member names, or one enum member name and a value.</summary>
    public abstract class ShowIfAttributeBase : Attribute
    {
        public string[] Conditions; public EConditionOperator ConditionOperator; public bool Inverted; public Enum EnumValue;
        protected ShowIfAttributeBase(string condition) { Conditions = new[] { condition }; }
        protected ShowIfAttributeBase(EConditionOperator conditionOperator, params string[] conditions) { ConditionOperator = conditionOperator; Conditions = conditions; }
        protected ShowIfAttributeBase(string enumName, Enum enumValue) : this(enumName) { EnumValue = enumValue ?? throw new ArgumentNullException(nameof(enumValue)); }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ShowIfAttribute : ShowIfAttributeBase
    {
        public ShowIfAttribute(string condition) : base(condition) { }
        public ShowIfAttribute(EConditionOperator conditionOperator, params string[] conditions) : base(conditionOperator, conditions) { }
        public ShowIfAttribute(string enumName, object enumValue) : base(enumName, enumValue as Enum) { }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class HideIfAttribute : ShowIfAttributeBase
    {
        public HideIfAttribute(string condition) : base(condition) { Inverted = true; }
        public HideIfAttribute(EConditionOperator conditionOperator, params string[] conditions) : base(conditionOperator, conditions) { Inverted = true; }
        public HideIfAttribute(string enumName, object enumValue) : base(enumName, enumValue as Enum) { Inverted = true; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class EnableIfAttribute : ShowIfAttributeBase
    {
        public EnableIfAttribute(string condition) : base(condition) { }
        public EnableIfAttribute(EConditionOperator conditionOperator, params string[] conditions) : base(conditionOperator, conditions) { }
        public EnableIfAttribute(string enumName, object enumValue) : base(enumName, enumValue as Enum) { }
    }
}
