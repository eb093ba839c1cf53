/*
 * Marker attribute with no data, allowed once each on classes, enums, methods, properties, fields
 * and interfaces; the class itself carries it, as does SurveyQuestion.doubleValue.
 */
using System;

namespace SurveyToGo.UserLogic.Impl
{
    [HideMeAttribute]
    [global::System.AttributeUsage(global::System.AttributeTargets.Class |
        global::System.AttributeTargets.Enum |
        global::System.AttributeTargets.Method |
        global::System.AttributeTargets.Property |
        global::System.AttributeTargets.Field |
        global::System.AttributeTargets.Interface,
        AllowMultiple = false)]
    public class HideMeAttribute : global::System.Attribute
    {

    }
}
