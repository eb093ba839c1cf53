using System.Collections.Generic;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Push re-declares the base method and only forwards to it.
    /// </summary>
    class MyStack<T> : Stack<T>
    {
        public void Push(T item)
        {
            base.Push(item);
        }
    }
}
