/*
 * Runs a factory once on a thread-pool thread, the first time the object is awaited; every later
 * await gets the same task, and so the same result or exception.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class AsyncLazy<T>
    {
        private readonly Lazy<Task<T>> _instance;

        public AsyncLazy(Func<T> factory)
        {
            _instance = new Lazy<Task<T>>(() => Task.Run(factory));
        }

        public AsyncLazy(Func<Task<T>> factory)
        {
            _instance = new Lazy<Task<T>>(() => Task.Run(factory));
        }

        public TaskAwaiter<T> GetAwaiter()
        {
            return _instance.Value.GetAwaiter();
        }
    }
}
