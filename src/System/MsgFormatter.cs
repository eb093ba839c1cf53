/*
 * Looks up a localized message in the Messages resources and falls back to the error name itself
 * when no text is found or the lookup throws. The key is the class name, an underscore and the
 * error name: a sender of type Foo with "NotFound" uses "Foo_NotFound", while a null sender or
 * empty class name uses just "NotFound". Before reading, it copies the thread's culture into its
 * UI culture.
 */
using System.Text;

namespace System
{
    public static class MsgFormatter
    {
        public static string GetLocalizedMessage(object inSender, string inErrorName)
        {
            return GetLocalizedMessage(inSender == null ? "" : inSender.GetType().Name, inErrorName);
        }

        public static string GetLocalizedMessage(string inClassName, string inErrorName)
        {
            string ret = string.Empty;

            try
            {
                if (System.Threading.Thread.CurrentThread.CurrentCulture != System.Threading.Thread.CurrentThread.CurrentUICulture)
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                }
                
                ret = global::Lorbenix.GenericLib.Properties.Messages.ResourceManager.GetString(inClassName + (string.IsNullOrEmpty(inClassName) ? "" : "_") + inErrorName);

                if (string.IsNullOrEmpty(ret))
                {
                    ret = inErrorName;
                }
            }
            catch
            {
                ret = inErrorName;
            }

            return ret;

        }
    }
}
