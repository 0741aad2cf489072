using System.Threading;
using System.Web;

namespace PELDAREN.Web
{
    /// <summary>
    /// The synchronization context of a request. Mono's System.Web sets none, so the code of an async action after
    /// an await went on without HttpContext.Current (MVC then found no view). Here a continuation runs on a pool
    /// thread with the request's HttpContext and this context set.
    /// </summary>
    public sealed class RequestSynchronizationContext : SynchronizationContext
    {
        private readonly HttpContext context;

        public RequestSynchronizationContext(HttpContext context)
        {
            this.context = context;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            // Not carrying the poster's ExecutionContext: a continuation then enters its own one and takes the request's
            // HttpContext with it (MvcApplication.RequestContext).
            ThreadPool.UnsafeQueueUserWorkItem(_ => Send(d, state), null);
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            HttpContext.Current = context;
            try
            {
                d(state);
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            return new RequestSynchronizationContext(context);
        }
    }
}
