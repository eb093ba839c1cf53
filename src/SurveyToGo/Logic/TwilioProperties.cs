/*
 * Gives the value type of each entry in a messaging settings column with an API key, an account
 * SID and a sender ID, all strings. GetColumnType parses the given enum value's name into eProps,
 * so a missing name makes Enum.Parse throw, and a non-enum argument throws Unsupported Type.
 */
using System;


namespace SurveyToGo.Logic
{
    public class TwilioProperties : Logic.InternalPropsColumn
    {
        public enum eProps
        {
            APIKey
            ,
            AcountSID
            ,
            SenderID
        }

        public TwilioProperties(string inValues)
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
                    case eProps.SenderID:
                    case eProps.APIKey:
                    case eProps.AcountSID:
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
