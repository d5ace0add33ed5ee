/*
 * Event arguments that carry an arbitrary state object and an exception, both set once at
 * construction and read-only, and can be created only from code within this assembly.
 */
using System;

namespace HTKK
{
    public class ParallelEventArgs : EventArgs
    {
        private readonly object state;
        private readonly Exception exception;

        internal ParallelEventArgs(object state, Exception exception)
        {
            this.state = state;
            this.exception = exception;
        }

        public object State
        {
            get { return state; }
        }

        public Exception Exception
        {
            get { return exception; }
        }
    }
}
