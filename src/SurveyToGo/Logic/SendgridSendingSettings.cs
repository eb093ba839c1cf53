/*
 * Gives the value type of the single entry of a sending-settings column: SubscriptionTracking, a
 * bool. GetColumnType parses the given enum value's name into eProps, so a missing name makes
 * Enum.Parse throw, and a non-enum argument throws Unsupported Type.
 */
using System;

namespace SurveyToGo.Logic
{
    public class SendGridSendingSettings:InternalPropsColumn
    {
        public enum eProps
        {
            SubscriptionTracking
        }


        public SendGridSendingSettings(string inValues)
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
                    case eProps.SubscriptionTracking:
                        rtn = typeof(bool);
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
