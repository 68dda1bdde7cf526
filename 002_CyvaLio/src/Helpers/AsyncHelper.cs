using System;
using System.Threading.Tasks;

namespace CyvaLio.Helpers
{
    public static class AsyncHelper
    {
        /// <summary>
        /// Runs the task on the thread pool and blocks until its result is there, so it does not
        /// wait for a context that the blocked thread holds.
        /// </summary>
        public static T RunSync<T>(Func<Task<T>> func)
        {
            return Task.Run(func).GetAwaiter().GetResult();
        }
    }
}
