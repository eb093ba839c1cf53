namespace SurveyToGo.UserLogic.Impl
{
    using System;

    #region CodeActionAttribute
    /// <summary>
    /// Describes a script action (a method a script calls) for the script editor's catalogue.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public class CodeActionAttribute : Attribute
    {
        public enum ActionTypes
        {
            Read,
            Write
        }

        public readonly string Description;
        public readonly ActionTypes ActionType;
        public readonly string Name;
        public readonly string Category;
        public readonly int MinParams;
        public readonly int MaxParams;

        public CodeActionAttribute(string inDescription, ActionTypes inActionType, string inName, string inCategory)
            : this(inDescription, inActionType, inName, inCategory, -1, -1)
        {
        }

        public CodeActionAttribute(string inDescription, ActionTypes inActionType, string inName, string inCategory, int inMinParams, int inMaxParams)
        {
            Description = inDescription;
            ActionType = inActionType;
            Name = inName;
            Category = inCategory;
            MinParams = inMinParams;
            MaxParams = inMaxParams;
        }
    }
    #endregion

    #region CodeParamAttribute
    /// <summary>
    /// Describes one parameter of a script action, in the order of the parameters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
    public class CodeParamAttribute : Attribute
    {
        public enum ParamTags
        {
            Boolean,
            Number,
            NumberOrText,
            Text,
            Date_Time
        }

        public enum TargetTypes
        {
            Android
        }

        public readonly string Description;
        public readonly ParamTags Tag;
        public readonly string Name;
        public readonly string DefaultValue;

        public CodeParamAttribute(string inDescription, ParamTags inTag, string inName, string inDefaultValue)
        {
            Description = inDescription;
            Tag = inTag;
            Name = inName;
            DefaultValue = inDefaultValue;
        }
    }
    #endregion

    #region CodeReturnParamAttribute
    /// <summary>
    /// Describes the value a script action returns.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public class CodeReturnParamAttribute : Attribute
    {
        public enum ReturnTags
        {
            Block,
            Boolean,
            Date_Time,
            Number,
            Text,
            Variables
        }

        public readonly string Description;
        public readonly ReturnTags? ReturnTag;
        public readonly CodeParamAttribute.ParamTags? ParamTag;
        public readonly string Name;
        public readonly string DefaultValue;

        public CodeReturnParamAttribute(string inDescription, ReturnTags inTag, string inName, string inDefaultValue)
        {
            Description = inDescription;
            ReturnTag = inTag;
            Name = inName;
            DefaultValue = inDefaultValue;
        }

        public CodeReturnParamAttribute(string inDescription, CodeParamAttribute.ParamTags inTag, string inName, string inDefaultValue)
        {
            Description = inDescription;
            ParamTag = inTag;
            Name = inName;
            DefaultValue = inDefaultValue;
        }
    }
    #endregion

    #region CodePropertyAttribute
    /// <summary>
    /// Describes a value a script reads through a method, as a property of the catalogue.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
    public class CodePropertyAttribute : Attribute
    {
        public readonly string Description;
        public readonly CodeParamAttribute.ParamTags Tag;
        public readonly string Name;
        public readonly string Category;

        public CodePropertyAttribute(string inDescription, CodeParamAttribute.ParamTags inTag, string inName, string inCategory)
        {
            Description = inDescription;
            Tag = inTag;
            Name = inName;
            Category = inCategory;
        }
    }
    #endregion

    #region CodeEventAttribute
    /// <summary>
    /// Describes an event handler a script may override.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public class CodeEventAttribute : Attribute
    {
        public enum EventTypes
        {
            NoLog
        }

        public readonly string Description;
        public readonly EventTypes EventType;
        public readonly string Name;
        public readonly string Category;
        public readonly int MinParams;
        public readonly int MaxParams;

        public CodeEventAttribute(string inDescription, EventTypes inEventType, string inName, string inCategory, int inMinParams, int inMaxParams)
        {
            Description = inDescription;
            EventType = inEventType;
            Name = inName;
            Category = inCategory;
            MinParams = inMinParams;
            MaxParams = inMaxParams;
        }
    }
    #endregion

    #region CodeFunctionAttribute
    /// <summary>
    /// Describes a helper function of the script library.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public class CodeFunctionAttribute : Attribute
    {
        public enum FunctionTags
        {
            DateTime
        }

        public readonly string Description;
        public readonly string Library;
        public readonly FunctionTags Tag;
        public readonly string Name;
        public readonly int MinParams;
        public readonly int MaxParams;

        public CodeFunctionAttribute(string inDescription, string inLibrary, FunctionTags inTag, string inName, int inMinParams, int inMaxParams)
        {
            Description = inDescription;
            Library = inLibrary;
            Tag = inTag;
            Name = inName;
            MinParams = inMinParams;
            MaxParams = inMaxParams;
        }
    }
    #endregion

    #region SkipAttribute
    /// <summary>
    /// Marks a script action that is left out of the catalogue for the given target.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
    public class SkipAttribute : Attribute
    {
        public readonly CodeParamAttribute.TargetTypes Target;

        public SkipAttribute(CodeParamAttribute.TargetTypes inTarget)
        {
            Target = inTarget;
        }
    }
    #endregion
}
