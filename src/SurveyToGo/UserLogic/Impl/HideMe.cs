/*
 * Empty marker attribute for enums, fields, interfaces, properties and methods, with Inherited set
 * to true.
 */
using System;

namespace SurveyToGo.UserLogic.Impl
{
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Property | AttributeTargets.Method, Inherited = true)]
    [MigrationOption(MigrationOptions.DoNotMigrateSource)]
    public class HideMe : Attribute
    {
    }
}
