/*
 * Holds a deferred action with its kind, creation time and a cancellation flag, all as public
 * mutable fields.
 */
using System;
using System.ServiceProcess;
using System.Timers;

namespace MercuryCim
{
    public class ScpAsyncAction
    {
        public ScpAsyncActionKind Kind;
        public Action AsyncAction;
        public DateTime LocalTime;
        public bool Cancelled;
        
        public ScpAsyncAction() { }
        
        public ScpAsyncAction(ScpAsyncActionKind kind,Action asyncAction)
        {
            Kind = kind;
            AsyncAction = asyncAction;
            // Uses the local clock, not UTC; the parameterless constructor leaves this at
            // DateTime.MinValue.
            LocalTime = DateTime.Now;
            Cancelled = false;
        }
    }
}
