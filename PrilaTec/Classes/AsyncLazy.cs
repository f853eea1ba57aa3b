/*
 * Creates a value only when it is first awaited: the factory runs on the thread pool through
 * Task.Run, and an inner Lazy caches that task so every await shares one run and one result.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace PrilaTec.Classes
{
    public class AsyncLazy<T> : Lazy<Task<T>>
    {
        private readonly Lazy<Task<T>> instance;

        public AsyncLazy(Func<T> factory)
        {
            instance = new Lazy<Task<T>>(() => Task.Run(factory));
        }

        public AsyncLazy(Func<Task<T>> factory)
        {
            instance = new Lazy<Task<T>>(() => Task.Run(factory));
        }

        public TaskAwaiter<T> GetAwaiter()
        {
            return instance.Value.GetAwaiter();
        }
    }
}
