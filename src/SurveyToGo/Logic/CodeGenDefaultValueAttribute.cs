/*
 * Records a default value for a field or property so it can be compared with a current value
 * through IsSame. DecVal exists because C# attribute arguments cannot be decimal constants, so
 * decimals are written as invariant-culture strings.
 */
using System;
using System.Globalization;

namespace SurveyToGo.Logic
{
   /// <summary>
   /// Attribute used to specify the default value for a property.
   /// </summary>
   [AttributeUsage (AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
   public class CodeGenDefaultValueAttribute: Attribute
   {
      public CodeGenDefaultValueAttribute (Object DefaultValue)
      {
         mValue = DefaultValue;
      }

      public CodeGenDefaultValueAttribute ()
      {
      }

      public String DecVal
      {
         // Throws unless the stored value is a boxed Decimal.
         get { return ((Decimal) mValue).ToString(CultureInfo.InvariantCulture); }
         set { mValue = Decimal.Parse(value, CultureInfo.InvariantCulture); }
      }

      public Object Value
      {
         get { return mValue; }
      }

      /// <summary>
      /// Uses the stored value's Equals, so the boxed types must match. For example, Int32 5
      /// against Int64 5 gives false. Two nulls count as equal.
      /// </summary>
      public Boolean IsSame (Object inValue)
      {
         Boolean lRetVal = false;
         if ( mValue != null ) {
            lRetVal = mValue.Equals(inValue);
         } else {
            lRetVal = inValue == null;
         }
         return lRetVal;
      }

      private Object mValue;
   }
}
