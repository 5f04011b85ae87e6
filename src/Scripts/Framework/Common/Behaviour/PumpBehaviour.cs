/*
 * Base MonoBehaviour that gives subclasses a run-once Initialize guard and an idempotent Dispose.
 * Dispose destroys either the whole GameObject or, when Unity is already destroying it, only this
 * component, then disposes the shared MassDisposer.
 */
using System;
using Framework.Common;
using UnityEngine;

namespace ClientFramework
{
    public class PumpBehaviour : MonoBehaviour, IDisposable
    {
        protected bool _dontDestroyOnDispose;

        public bool isInitialized { get; protected set; }
        public bool isDisposed { get; protected set; }

        protected readonly MassDisposer _massDisposer = new MassDisposer();

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// Returns false on every call after the first, so overrides that call base first and stop
        /// on false run their setup once.
        /// </summary>
        protected virtual bool Initialize()
        {
            if (isInitialized)
            {
                return false;
            }

            isInitialized = true;
            return true;
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }

        protected virtual void LateUpdate()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        /// <summary>
        /// Setting the flag first makes Dispose destroy only this component instead of the
        /// GameObject Unity is already tearing down.
        /// </summary>
        protected void OnDestroy()
        {
            _dontDestroyOnDispose = true;
            Dispose();
        }

        public virtual void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            isDisposed = true;

            if (!_dontDestroyOnDispose)
            {
                Destroy(gameObject);
            }
            else
            {
                Destroy(this);
            }

            _massDisposer.Dispose();
        }
    }
}
