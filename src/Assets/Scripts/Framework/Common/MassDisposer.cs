/*
 * Collects disposables and disposes them together in the order added, skipping null entries. The
 * instance can be reused afterwards.
 */
using System;
using System.Collections.Generic;

namespace Framework.Common
{
    public class MassDisposer : IDisposable
    {
        private List<IDisposable> _objects = new List<IDisposable>();

        public void AddObject(IDisposable obj)
        {
            _objects.Add(obj);
        }

        public void Dispose()
        {
            // The list is swapped out first, so objects added during disposal wait for the next
            // Dispose.
            var objects = _objects;
            _objects = new List<IDisposable>();
            foreach (var obj in objects)
            {
                if (obj != null)
                    obj.Dispose();
            }
        }
    }
}
