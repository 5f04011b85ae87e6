/*
 * Struct wrapper over WeakReference; Obj is null when nothing was set, after Null, or once the
 * target has been collected.
 */
using System;

namespace Framework.Common
{
    public struct WeakRef<T> where T : class
    {
        private WeakReference _reference;

        public T Obj
        {
            get { return _reference != null && _reference.IsAlive ? (T)_reference.Target : null; }
        }

        public void Set(T reference)
        {
            _reference = new WeakReference(reference);
        }

        public void Null()
        {
            _reference = null;
        }
    }

}
