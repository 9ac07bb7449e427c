/*
 * Adds a handler to a delegate field only when no registered invocation has the same method. The
 * match ignores the target, so a handler from one instance blocks the same method from another
 * instance.
 */
using System;

namespace Game
{
    public static class Utill
    {
        public static void RegisterUniqueEvent<T>(ref T registerHandler,T handler ) where T : Delegate
        {
            if (registerHandler != null)
            {
                foreach (var invocation in registerHandler.GetInvocationList())
                {
                    if (invocation.Method == handler.Method)
                    {
                        return;
                    }
                }
            }
            
            registerHandler = (T)Delegate.Combine(registerHandler, handler);
        }
    }
}
