// Stand-in for Unity's UnityEngine.Pool.ObjectPool: a stack of inactive objects with Unity's callbacks and checks.
using System;
using System.Collections.Generic;

namespace UnityEngine.Pool
{
    public class ObjectPool<T> where T : class
    {
        private readonly Stack<T> stack;
        private readonly Func<T> createFunc;
        private readonly Action<T> actionOnGet;
        private readonly Action<T> actionOnRelease;
        private readonly Action<T> actionOnDestroy;
        private readonly bool collectionCheck;
        private readonly int maxSize;

        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null,
            Action<T> actionOnDestroy = null, bool collectionCheck = true, int defaultCapacity = 10, int maxSize = 10000)
        {
            if (createFunc == null)
            {
                throw new ArgumentNullException(nameof(createFunc));
            }
            if (maxSize <= 0)
            {
                throw new ArgumentException("Max Size must be greater than 0", nameof(maxSize));
            }
            stack = new Stack<T>(defaultCapacity);
            this.createFunc = createFunc;
            this.actionOnGet = actionOnGet;
            this.actionOnRelease = actionOnRelease;
            this.actionOnDestroy = actionOnDestroy;
            this.collectionCheck = collectionCheck;
            this.maxSize = maxSize;
        }

        public int CountAll { get; private set; }

        public T Get()
        {
            T element;
            if (stack.Count == 0)
            {
                element = createFunc();
                CountAll++;
            }
            else
            {
                element = stack.Pop();
            }
            actionOnGet?.Invoke(element);
            return element;
        }

        public void Release(T element)
        {
            // Unity runs this check only in the Editor. This stub runs it everywhere
            // collectionCheck is true.
            if (collectionCheck && stack.Contains(element))
            {
                throw new InvalidOperationException("Trying to release an object that has already been released to the pool.");
            }
            actionOnRelease?.Invoke(element);
            if (stack.Count < maxSize)
            {
                stack.Push(element);
            }
            else
            {
                CountAll--;
                actionOnDestroy?.Invoke(element);
            }
        }
    }
}
