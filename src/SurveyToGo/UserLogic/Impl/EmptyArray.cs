/*
 * Supplies one shared zero-length array per element type, and Init swaps a null array for it so
 * callers can iterate without null checks.
 */
namespace SurveyToGo.UserLogic.Impl
{
    internal class EmptyArray<T>
    {
        private static readonly T[] sInstance = new T[0];

        public static T[] Instance
        {
            get { return sInstance; }
        }

        public static T[] Init(T[] inArray)
        {
            if (inArray != null)
                return inArray;

            return sInstance;
        }
    }
}
