/*
 * Holds one value of any type in an object, so every holder of that object sees updates.
 */
namespace XamarinCompatibility
{
    public class RefObject<T>
    {
        public T argvalue;
        public RefObject(T refarg = default(T))
        {
            argvalue = refarg;
        }
        public override string ToString()
        {
            // A null value prints as the text null rather than throwing.
            if (argvalue == null)
            {
                return "null";
            }
            else return argvalue.ToString();
        }
    }
}
