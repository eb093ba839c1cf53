/*
 * Delegate types with no return value for zero, two, three or four arguments; there is none for
 * one.
 */
namespace System.Net20
{
    public delegate void Action();
    public delegate void Action<T1, T2>( T1 arg0, T2 arg2);
    public delegate void Action<T1, T2, T3>( T1 arg0, T2 arg2, T3 arg3 );
    public delegate void Action<T1, T2, T3, T4>( T1 arg0, T2 arg2, T3 arg3, T4 arg4 );
}
