namespace SolmeLin
{
	/// <summary>
	/// One state on a StateableActor's stack. The update hooks return true when the state has
	/// finished; the actor then removes it and calls ExitState.
	/// </summary>
	public interface IState
	{
		/// <summary>
		/// Only states with an update are driven by the actor's Update, LateUpdate and FixedUpdate.
		/// </summary>
		bool hasUpdate { get; }

		void InitializeState();
		void EnterState();
		bool UpdateState();
		bool LateUpdateState();
		bool FixedUpdateState();
		void ExitState();
	}
}
