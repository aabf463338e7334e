// Stand-in for Sirenix.OdinInspector (Odin Inspector) attributes: they only describe the inspector, so each
// one holds its arguments and does nothing else. Constructor shapes are the ones src/ uses.
using System;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Holds only Info and Error; Odin's InfoMessageType also has None and Warning.
    /// </summary>
    public enum InfoMessageType
    {
        Info,
        Error
    }

    /// <summary>
    /// Holds only Foldout and OneLine; Odin's DictionaryDisplayOptions also has CollapsedFoldout
    /// and ExpandedFoldout.
    /// </summary>
    public enum DictionaryDisplayOptions
    {
        Foldout,
        OneLine
    }

    public sealed class AssetsOnlyAttribute : Attribute
    {
    }

    public sealed class RequiredAttribute : Attribute
    {
    }

    public sealed class ShowInInspectorAttribute : Attribute
    {
    }

    public sealed class ButtonAttribute : Attribute
    {
    }

    public sealed class DisableInEditorModeAttribute : Attribute
    {
    }

    public sealed class HideInEditorModeAttribute : Attribute
    {
    }

    public sealed class BoxGroupAttribute : Attribute
    {
        public string GroupID;
        public bool ShowLabel;
        public bool CenterLabel;
        public float Order;

        public BoxGroupAttribute(string group, bool showLabel = true, bool centerLabel = false, float order = 0f)
        {
            GroupID = group;
            ShowLabel = showLabel;
            CenterLabel = centerLabel;
            Order = order;
        }
    }

    public sealed class FoldoutGroupAttribute : Attribute
    {
        public string GroupID;

        public FoldoutGroupAttribute(string groupName)
        {
            GroupID = groupName;
        }
    }

    public sealed class TabGroupAttribute : Attribute
    {
        public string TabName;

        public TabGroupAttribute(string tab)
        {
            TabName = tab;
        }
    }

    public sealed class ButtonGroupAttribute : Attribute
    {
        public string GroupID;
        public float Order;

        public ButtonGroupAttribute(string group, float order = 0f)
        {
            GroupID = group;
            Order = order;
        }
    }

    public sealed class ColorPaletteAttribute : Attribute
    {
        public string PaletteName;

        public ColorPaletteAttribute(string paletteName)
        {
            PaletteName = paletteName;
        }
    }

    public sealed class MinValueAttribute : Attribute
    {
        public double MinValue;

        public MinValueAttribute(double minValue)
        {
            MinValue = minValue;
        }
    }

    public sealed class MaxValueAttribute : Attribute
    {
        public double MaxValue;

        public MaxValueAttribute(double maxValue)
        {
            MaxValue = maxValue;
        }
    }

    // Shown when the named member is true, or equals Value when one is given.
    public sealed class ShowIfAttribute : Attribute
    {
        public string Condition;
        public object Value;
        public bool Animate = true;

        public ShowIfAttribute(string condition, bool animate = true)
        {
            Condition = condition;
            Animate = animate;
        }

        public ShowIfAttribute(string condition, object optionalValue)
        {
            Condition = condition;
            Value = optionalValue;
        }
    }

    /// <summary>
    /// Only the condition form is here; Odin's HideIf, like its ShowIf, also takes a value to
    /// compare the member with.
    /// </summary>
    public sealed class HideIfAttribute : Attribute
    {
        public string Condition;
        public bool Animate;

        public HideIfAttribute(string condition, bool animate = true)
        {
            Condition = condition;
            Animate = animate;
        }
    }

    public sealed class DisableIfAttribute : Attribute
    {
        public string Condition;

        public DisableIfAttribute(string condition)
        {
            Condition = condition;
        }
    }

    public sealed class EnableIfAttribute : Attribute
    {
        public string Condition;

        public EnableIfAttribute(string condition)
        {
            Condition = condition;
        }
    }

    // The box is shown while the member named by visibleIfMemberName is true (always when none is named).
    public sealed class InfoBoxAttribute : Attribute
    {
        public string Message;
        public InfoMessageType InfoMessageType;
        public string VisibleIf;

        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info, string visibleIfMemberName = null)
        {
            Message = message;
            InfoMessageType = infoMessageType;
            VisibleIf = visibleIfMemberName;
        }
    }

    // The named method validates the value; the message is shown when it returns false.
    public sealed class ValidateInputAttribute : Attribute
    {
        public string Condition;
        public string DefaultMessage;
        public InfoMessageType MessageType;

        public ValidateInputAttribute(string condition, string defaultMessage = null, InfoMessageType messageType = InfoMessageType.Error)
        {
            Condition = condition;
            DefaultMessage = defaultMessage;
            MessageType = messageType;
        }
    }

    public sealed class DictionaryDrawerSettings : Attribute
    {
        public string KeyLabel = "Key";
        public string ValueLabel = "Value";
        public DictionaryDisplayOptions DisplayMode = DictionaryDisplayOptions.Foldout;
        public bool IsReadOnly;
    }
}
