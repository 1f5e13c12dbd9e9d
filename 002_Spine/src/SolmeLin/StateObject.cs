namespace SolmeLin
{
	/// <summary>
	/// Base of every state: it drives one controlled actor. Each hook does nothing by default and
	/// the update hooks return false, so a state only ends when one of its overrides says so.
	/// </summary>
	public abstract class StateObject<T> : IState where T : StateableActor
	{
		protected T _controlledObject;

		/// <summary>
		/// Set by the subclass (usually in InitializeState) so the actor drives the update hooks.
		/// </summary>
		protected bool _hasUpdate;

		protected StateObject()
		{
		}

		public bool hasUpdate
		{
			get { return _hasUpdate; }
		}

		public virtual void InitializeState()
		{
		}

		public virtual void EnterState()
		{
		}

		public virtual bool UpdateState()
		{
			return false;
		}

		public virtual bool LateUpdateState()
		{
			return false;
		}

		public virtual bool FixedUpdateState()
		{
			return false;
		}

		public virtual void ExitState()
		{
		}
	}
}
