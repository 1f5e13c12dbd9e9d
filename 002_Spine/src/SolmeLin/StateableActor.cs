using System.Collections.Generic;
using UnityEngine;

namespace SolmeLin
{
	/// <summary>
	/// A MonoBehaviour holding a stack of states that it runs every frame. Start initializes it
	/// (ConstructAvailableStates, then InitializeStateStack) and subscribes it; OnDestroy
	/// unsubscribes it. Initialize and Subscribe may also be called earlier by a parent; each runs
	/// once and returns false on a repeated call.
	/// </summary>
	public abstract class StateableActor : MonoBehaviour, ISubscribable
	{
		protected Transform _selfTransform;
		protected List<IState> _stateStack;

		private bool _isInitialized;
		private bool _isSubscribed;

		public Transform selfTransform
		{
			get
			{
				if (_selfTransform == null)
				{
					_selfTransform = transform;
				}
				return _selfTransform;
			}
		}

		public bool isSubscribed
		{
			get { return _isSubscribed; }
		}

		#region Life cycle

		protected virtual void Awake()
		{
			_selfTransform = transform;
		}

		/// <summary>
		/// Subscribing here, not in Awake, relies on GlobalEventManager.Events having been set in
		/// its own Awake.
		/// </summary>
		protected virtual void Start()
		{
			Initialize();
			Subscribe();
		}

		protected virtual void OnDestroy()
		{
			Unsubscribe();
		}

		protected virtual void Update()
		{
			RunStates(0);
		}

		protected virtual void LateUpdate()
		{
			RunStates(1);
		}

		protected virtual void FixedUpdate()
		{
			RunStates(2);
		}

		#endregion

		#region Initialization

		/// <summary>
		/// Builds the states and the stack once; returns false when already initialized.
		/// </summary>
		public virtual bool Initialize()
		{
			if (_isInitialized)
			{
				return false;
			}
			_isInitialized = true;
			if (_selfTransform == null)
			{
				_selfTransform = transform;
			}
			ConstructAvailableStates();
			InitializeStateStack();
			if (_stateStack == null)
			{
				_stateStack = new List<IState>();
			}
			return true;
		}

		/// <summary>
		/// Called by Initialize before InitializeStateStack: create the states this actor uses.
		/// </summary>
		public virtual void ConstructAvailableStates()
		{
		}

		/// <summary>
		/// Called by Initialize after ConstructAvailableStates: create the (empty) state stack.
		/// </summary>
		public virtual void InitializeStateStack()
		{
			_stateStack = new List<IState>();
		}

		#endregion

		#region ISubscribable

		public virtual bool Subscribe()
		{
			if (_isSubscribed)
			{
				return false;
			}
			_isSubscribed = true;
			return true;
		}

		public virtual bool Unsubscribe()
		{
			if (!_isSubscribed)
			{
				return false;
			}
			_isSubscribed = false;
			return true;
		}

		#endregion

		#region State stack

		/// <summary>
		/// Pushes the state and enters it. A state already on the stack is left as it is.
		/// </summary>
		public void AddState(IState state)
		{
			if (state == null)
			{
				return;
			}
			EnsureStack();
			if (_stateStack.Contains(state))
			{
				return;
			}
			_stateStack.Add(state);
			state.EnterState();
		}

		/// <summary>
		/// Takes the state off the stack and exits it; a state not on the stack is ignored.
		/// </summary>
		public void RemoveState(IState state)
		{
			if (state == null || _stateStack == null)
			{
				return;
			}
			if (_stateStack.Remove(state))
			{
				state.ExitState();
			}
		}

		/// <summary>
		/// Starts the state over: a state already on the stack is entered again from where its
		/// controlled object now is (without exiting), any other state is added.
		/// </summary>
		public void SetToState(IState state)
		{
			if (state == null)
			{
				return;
			}
			EnsureStack();
			if (_stateStack.Contains(state))
			{
				state.EnterState();
			}
			else
			{
				AddState(state);
			}
		}

		private void EnsureStack()
		{
			if (_stateStack == null)
			{
				Initialize();
			}
			if (_stateStack == null)
			{
				_stateStack = new List<IState>();
			}
		}

		/// <summary>
		/// Runs one update hook of every state with an update, from the top of the stack (the latest
		/// added) down, so the player's input state runs before the movement it feeds; a state whose
		/// hook returns true is removed. States added or removed by a hook take effect from the next pass.
		/// </summary>
		private void RunStates(int hook)
		{
			if (_stateStack == null || _stateStack.Count == 0)
			{
				return;
			}
			IState[] states = _stateStack.ToArray();
			for (int i = states.Length - 1; i >= 0; i--)
			{
				IState state = states[i];
				if (!state.hasUpdate || !_stateStack.Contains(state))
				{
					continue;
				}
				bool done;
				switch (hook)
				{
					case 0:
						done = state.UpdateState();
						break;
					case 1:
						done = state.LateUpdateState();
						break;
					default:
						done = state.FixedUpdateState();
						break;
				}
				if (done)
				{
					RemoveState(state);
				}
			}
		}

		#endregion
	}
}
