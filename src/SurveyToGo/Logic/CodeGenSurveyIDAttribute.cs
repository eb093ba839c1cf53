/*
 * A data-free marker that can appear once on a field or property.
 */
using System;

namespace SurveyToGo.Logic
{
   [AttributeUsage (AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
   public class CodeGenSurveyIDAttribute : Attribute
   {
      public CodeGenSurveyIDAttribute ()
      {
      }
   }
}
