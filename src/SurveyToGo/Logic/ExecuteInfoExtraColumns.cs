/*
 * Describes the value type of each extra column that is stored through InternalPropsColumn.
 */
using System;
using System.Xml.Serialization;

namespace SurveyToGo.Logic
{
   public class ExecuteInfoExtraColumns: InternalPropsColumn
   {
      public enum eColumns
      {
         GeneratedLinksNum,
         ShouldValidateUniqueAnonymous,
         IsTest,
         EnforceUniqueClients
      };
      public ExecuteInfoExtraColumns (String inValues) : base(inValues)
      {
      }

      /// <summary>
      /// Any enum is converted to eColumns by member name. A name missing from eColumns makes
      /// Enum.Parse throw an ArgumentException, and a type that is not an enum throws an Exception.
      /// </summary>
      public override Type GetColumnType<TEnum>(TEnum inColumnEnum)
      {
         Type lRetVal = null;

         if (inColumnEnum.GetType().IsEnum)
         {
            switch ((eColumns)Enum.Parse(typeof(eColumns), inColumnEnum.ToString()))
            {
               // The link count is typed as an integer, and the three remaining columns are
               // booleans.
               case eColumns.GeneratedLinksNum:
                  lRetVal = typeof(Int32);
                  break;
               case eColumns.ShouldValidateUniqueAnonymous:
               case eColumns.IsTest:
                  lRetVal = typeof(bool);
                  break;
               case eColumns.EnforceUniqueClients:
                  lRetVal = typeof(bool);
                  break;
            }
         }
         else
            throw new Exception("Unsupported Type!");

         return lRetVal;
      }
   }
}
