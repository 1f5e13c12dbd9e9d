namespace SolmeLin.Pool
{
	/// <summary>
	/// An object kept by a Pool. The pool sets pool when it creates the object, so the object can
	/// hand itself back with pool.Free(this).
	/// </summary>
	public interface IPoolable<T> where T : UnityEngine.Component
	{
		Pool<T> pool { get; set; }

		/// <summary>
		/// Makes the object ready for a new use.
		/// </summary>
		void ResetFromPool();
	}
}
