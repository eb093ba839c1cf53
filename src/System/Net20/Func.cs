namespace System.Net20
{
    /// <summary>
    /// Value-returning delegate types named Func20, taking zero to four arguments. The last type
    /// parameter is the result.
    /// </summary>
    public delegate TResult Func20<TResult>();
    public delegate TResult Func20<T, TResult>( T arg );
    public delegate TResult Func20<T1, T2, TResult>( T1 arg1, T2 arg2 );
    public delegate TResult Func20<T1, T2, T3, TResult>(T1 arg1, T2 arg2, T3 arg3);
    public delegate TResult Func20<T1, T2, T3, T4, TResult>( T1 arg1, T2 arg2, T3 arg3, T4 arg4 );
}
