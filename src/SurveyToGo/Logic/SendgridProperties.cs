/*
 * Gives the value type of each entry in a settings column holding an API key and a sender; both
 * are strings. GetColumnType parses the given enum value's name into eProps, so a name eProps
 * lacks makes Enum.Parse throw, and a non-enum argument throws Unsupported Type.
 */
using System;


namespace SurveyToGo.Logic
{
    public class SendGridProperties : Logic.InternalPropsColumn
    {
        public enum eProps
        {
            APIKey
            ,
            From
                
        }

        public SendGridProperties(string inValues)
            : base(inValues)
        {

        }

        public override System.Type GetColumnType<TEnum>(TEnum inColumnEnum)
        {
            System.Type rtn = null;

            if (inColumnEnum.GetType().IsEnum)
            {
                eProps property = (eProps)Enum.Parse(typeof(eProps), inColumnEnum.ToString());
                switch (property)
                {
                    case eProps.APIKey:
                    case eProps.From:
                        rtn = typeof(string);
                        break;
                }
            }
            else
            {
                throw new Exception("Unsupported Type!");
            }


            return rtn;
        }

    }
}
