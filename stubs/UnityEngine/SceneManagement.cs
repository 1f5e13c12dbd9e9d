// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes are loaded by EngineLoop).
using System;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Only Single exists here, where Unity also has Additive.
	/// </summary>
	public enum LoadSceneMode
	{
		Single = 0,
	}

	public struct Scene
	{
		readonly string _name;

		internal Scene(string name)
		{
			_name = name;
		}

		public string name
		{
			get { return _name ?? ""; }
		}
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		internal static void RaiseSceneLoaded(string name)
		{
			Action<Scene, LoadSceneMode> handler = sceneLoaded;
			if (handler == null)
			{
				return;
			}
			try
			{
				handler(new Scene(name), LoadSceneMode.Single);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
