// Stand-in for QuantumBitDesigns.Threading.DelegateMarshaler: runs a delegate on the thread that created the marshaler, synchronously.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace QuantumBitDesigns.Threading
{
    public class DelegateMarshaler
    {
        private readonly SynchronizationContext _context;

        private DelegateMarshaler(SynchronizationContext context)
        {
            _context = context;
        }

        /// <summary>Captures the calling (UI) thread's context; without one, delegates run on the caller's thread.</summary>
        public static DelegateMarshaler Create()
        {
            return new DelegateMarshaler(SynchronizationContext.Current ?? new SynchronizationContext());
        }

        /// <summary>Runs the delegate on the captured context and waits for it, like Control.Invoke.</summary>
        public object Invoke(Delegate method, params object[] args)
        {
            object result = null;
            ExceptionDispatchInfo error = null;
            _context.Send(_ =>
            {
                try { result = method.DynamicInvoke(args); }
                catch (TargetInvocationException ex) { error = ExceptionDispatchInfo.Capture(ex.InnerException); }
            }, null);
            if (error != null)
                error.Throw();
            return result;
        }
    }
}
