/*
 * Root component of the client application. On Awake it registers itself as the static instance,
 * keeps its GameObject alive across scene loads, and creates a byte-keyed state machine and an
 * initialization task queue. It also attaches CameraController and CanvasController to its Camera
 * and Canvas children, creates the UI blocker and creates the app user. The task queue starts in
 * Start, and its Complete event runs the virtual OnInitializationComplete hook. Each frame it runs
 * callbacks registered through AddAction and sends the Escape key to the top modal window or else
 * to the current screen; quitting disposes everything and clears instance.
 */
using System;
using System.Collections.Generic;
using Framework.Common;
using Framework.Common.Collections;
using Framework.Common.Tasks;
using ClientFramework.UI;
using ClientFramework.UI.Screens;
using ClientFramework.UI.Windows;
using ClientFramework.UI.Windows.Default;
using UnityEngine;
using UnityEngine.UI;

namespace ClientFramework.App
{
	public class ClientApplication : PumpBehaviour
	{
		/// <summary>
		/// Callbacks grouped by the frame phase that runs them; a phase gets its list on the first
		/// AddAction for it.
		/// </summary>
		private Dictionary<ActionType, List<Action>> _actions = new Dictionary<ActionType, List<Action>>();
		
		protected TaskQueue _initializationTaskQueue;

		public ClientApplication()
		{
		}

		public static ClientApplication instance {get; private set;}
		
		public CameraController cameraController {get; protected set;}
		public CanvasController canvasController {get; protected set;}
		
		public StateMachine<byte> stateMachine {get; protected set;}

		public AppUser appUser {get; protected set;}
		
		public bool isApplicationQuit {get; protected set;}
		
		public MassDisposer massDisposer 
		{
			get
			{
				return _massDisposer;
			}
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			Initialize();
		}
		
		protected override Boolean Initialize()
		{
			if (!base.Initialize())
			{
				return false;
			}
			
			instance = this;

			Application.runInBackground = true;

			DontDestroyOnLoad(gameObject);
			
			stateMachine = new StateMachine<byte>();
			
			_initializationTaskQueue = new TaskQueue(TaskQueue.TaskQueueMode.FailOnAnyTask, false);
			// Only the Complete event is listened to, so OnInitializationComplete runs only once
			// the queue has completed.
			_initializationTaskQueue.eventMessenger.AddListener((int) TaskEventType.Complete, OnInitializationTaskComplete);
			
			Transform cameraTransform = transform.Find("Camera");
			if (cameraTransform != null)
			{
				// The child must carry a Camera component; the controller is added to that same
				// GameObject.
				cameraController = cameraTransform.GetComponent<Camera>().gameObject.AddComponent<CameraController>();
			}
			else
			{
				Debug.LogWarning("No camera found");
			}

			Transform canvasTransform = transform.Find("Canvas");
			if (canvasTransform != null)
			{
				canvasController = canvasTransform.GetComponent<Canvas>().gameObject.AddComponent<CanvasController>();
			}
			else
			{
				Debug.LogWarning("No canvas found");
			}

			ClientFramework.UI.UIBlocker.Create();

			InitAppUser();
			
			return true;
		}

		protected override void Start()
		{
			// Starting the queue here rather than in Initialize leaves subclasses the time from
			// Awake until Start to enqueue initialization tasks.
			_initializationTaskQueue.Start();
		}

		private void OnInitializationTaskComplete(IEvent e)
		{
			OnInitializationComplete();
		}

		protected virtual void OnInitializationComplete()
		{
		}

		/// <summary>
		/// Keeps an AppUser that a subclass set before calling this and only creates one when none
		/// exists.
		/// </summary>
		protected virtual void InitAppUser()
		{
			if (appUser == null)
			{
				appUser = new AppUser();
			}
		}
		
		public virtual ModalWindow ShowMessageWindow(string caption, string description, Action onOk = null)
		{
			return MessageWindow.Create(caption, description, onOk);
		}
		
		public virtual ModalWindow ShowYesNoWindow(string caption, string description, Action onYes = null, Action onNo = null, string yesText = null, string noText = null)
		{
			return YesNoWindow.Create(caption, description, onYes, onNo, yesText, noText);
		}
		
		public virtual ModalWindow ShowWaitWindow(string caption, string description, Action onCancel = null)
		{
			return WaitWindow.Create(caption, description, onCancel);
		}

		/// <summary>
		/// Adding the same action twice makes it run twice per frame; RemoveAction takes out one
		/// entry per call.
		/// </summary>
		public void AddAction(Action action, ActionType actionType = ActionType.Update)
		{
			if (!_actions.ContainsKey(actionType))
			{
				_actions.Add(actionType, new List<Action>());
			}

			_actions[actionType].Add(action);
		}

		public void RemoveAction(Action action, ActionType actionType = ActionType.Update)
		{
			if (_actions.ContainsKey(actionType))
			{
				_actions[actionType].Remove(action);
			}
		}

		protected override void Update()
		{
			if (_actions.ContainsKey(ActionType.Update))
			{
				// Iterating over a copy lets an action add or remove actions, itself included,
				// without breaking the enumeration; such changes take effect on the next frame.
				List<Action> copyOfActions = new List<Action>(_actions[ActionType.Update]);
				foreach (Action action in copyOfActions)
				{
					action();
				}
			}

			// Unity reports the Android back button as Escape, so this covers both the key and the
			// device button.
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				OnNativeBackButton();
			}
		}

		private void OnNativeBackButton()
		{
			// The top modal window gets the back press first, and the current screen gets it only
			// when no window is open.
			if (ModalWindowsManager.instance.currentWindow != null)
			{
				ModalWindowsManager.instance.currentWindow.OnNativeBackButton();
			}
			else if (ScreenManager.instance.currentScreen != null)
			{
				ScreenManager.instance.currentScreen.OnNativeBackButton();
			}
		}

		protected override void LateUpdate()
		{
			if (!_actions.ContainsKey(ActionType.LateUpdate))
			{
				return;
			}
			
			List<Action> copyOfActions = new List<Action>(_actions[ActionType.LateUpdate]);
			foreach (Action action in copyOfActions)
			{
				action();
			}
		}
		
		protected virtual void OnApplicationQuit()
		{
			Debug.Log("OnApplicationQuit");
			
			// Set before Dispose so that code running during teardown can tell an application quit
			// apart from an ordinary dispose.
			isApplicationQuit = true;
			
			Dispose();
		}
		
		public override void Dispose()
		{
			if (isDisposed)
			{
				return;
			}
			
			if (_initializationTaskQueue != null)
			{
				_initializationTaskQueue.Dispose();
				_initializationTaskQueue = null;
			}
			
			if (stateMachine != null)
			{
				stateMachine.Clear(false);
				stateMachine = null;
			}
			
			UIBlocker.Destroy();
			
			if (cameraController != null)
			{
				cameraController.Dispose();
				cameraController = null;
			}
			
			if (canvasController != null)
			{
				canvasController.Dispose();
				canvasController = null;
			}
			
			_actions.Clear();
			
			base.Dispose();
			
			// Cleared only after all the teardown above, so instance stays reachable while that
			// teardown runs.
			instance = null;
		}
	}
}
