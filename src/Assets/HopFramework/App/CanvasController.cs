/*
 * Component attached to the application's canvas. Whenever the screen size changes it sets the
 * CanvasScaler factor from the screen height relative to designHeight. It also tests whether the
 * mouse lies over a given RectTransform.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ClientFramework.App
{
    public class CanvasController : PumpBehaviour
    {
        private CanvasScaler _canvasScaler;
        
        private int _lastScreenWidth;
        private int _lastScreenHeight;
        
        public int designWidth = 1536;
        public int designHeight = 2048;
        
        public Canvas canvas {get; private set;}
        
        public CanvasScaler canvasScaler 
        {
            get
            {
                return _canvasScaler;
            }
        }

        public CanvasController()
        {
        }
        
        protected override void Awake()
        {
            base.Awake();
            
            _dontDestroyOnDispose = true;

            canvas = GetComponent<Canvas>();

            _canvasScaler = GetComponent<CanvasScaler>();

            if (_canvasScaler == null)
            {
                // Awake throws when the object has no CanvasScaler, because Update writes to it on
                // every resize.
                throw new Exception();
            }
        }

        protected override void Update()
        {
            // Both stored sizes start at 0, so the first Update always applies a scale.
            if (_lastScreenWidth != Screen.width || _lastScreenHeight != Screen.height)
            {
                _lastScreenWidth = Screen.width;
                _lastScreenHeight = Screen.height;
                
                // Only the height drives the scale: a screen 1024 pixels tall with designHeight
                // 2048 gives 0.5, and one 4096 pixels tall gives 2.
                _canvasScaler.scaleFactor = (float)_lastScreenHeight / designHeight;
            }
        }
        
        public bool IsRectTransformUnderMouse(RectTransform rectTransform)
        {
            // No camera is passed, which fits a canvas in Screen Space Overlay mode.
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition);
        }
        
        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            
            canvas = null;
            
            base.Dispose();
        }
    }
}
