/*
 * Gives the value type of each entry in an SMTP settings column. GetColumnType parses the given
 * enum value's name into eProps, so any enum whose value name matches is accepted, a name eProps
 * lacks makes Enum.Parse throw, and a non-enum argument throws Unsupported Type.
 */
using System;


namespace SurveyToGo.Logic
{
    public class SMTPProperties : Logic.InternalPropsColumn
    {
        public enum eProps
        {
            ServerAdress
            ,
            UserName
            ,
            Password
            ,
            Port
            ,
            UseTLS
            ,
            From
        }

        public SMTPProperties(string inValues)
            : base(inValues)
        {

        }

        public override System.Type GetColumnType<TEnum>(TEnum inColumnEnum)
        {
            System.Type rtn = null;

            if (inColumnEnum.GetType().IsEnum)
            {
                eProps property = (eProps)Enum.Parse(typeof(eProps), inColumnEnum.ToString());
                // Example: eProps.Port gives int and UseTLS gives bool, while the server, user
                // name, password and sender entries all give string.
                switch (property)
                {
                    case eProps.ServerAdress:
                    case eProps.UserName:
                    case eProps.Password:
                    case eProps.From:
                        rtn = typeof(string);
                        break;
                    case eProps.Port:
                        rtn = typeof(int);
                        break;
                    case eProps.UseTLS:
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
