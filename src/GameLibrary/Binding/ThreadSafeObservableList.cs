using System.Collections;
using System.Collections.Generic;

namespace GameLibrary.Binding
{
    /// <summary>
    /// A list whose reads and writes take a lock, so pools can be filled and searched from
    /// several threads. Enumeration runs over a copy taken under the lock.
    /// </summary>
    public class ThreadSafeObservableList<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();

        private readonly object lockObject = new object();

        public int Count
        {
            get
            {
                lock (lockObject)
                {
                    return items.Count;
                }
            }
        }

        public void Add(T item)
        {
            lock (lockObject)
            {
                items.Add(item);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (lockObject)
            {
                return new List<T>(items).GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
