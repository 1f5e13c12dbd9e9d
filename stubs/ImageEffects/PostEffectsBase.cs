// Stand-in for the standard-assets image effects: PostEffectsBase (rendering is plain).
using UnityEngine;

/// <summary>
/// Base of the camera image effects. Every effect is supported; a material is made from a given
/// shader; drawing does nothing.
/// </summary>
public class PostEffectsBase : MonoBehaviour
{
	protected bool isSupported = true;

	public virtual void receive_intensity(float intensity)
	{
	}

	public virtual void receive_blackness(float blackness)
	{
	}

	public virtual void enable_me()
	{
	}

	public virtual void disable_me()
	{
	}

	public virtual void OnDisable()
	{
	}

	public virtual bool CheckResources()
	{
		return isSupported;
	}

	public virtual void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
	}

	public virtual void Main()
	{
	}

	protected bool CheckSupport(bool needDepth)
	{
		isSupported = true;
		return isSupported;
	}

	/// <summary>Keeps m2Create when it exists; without a shader the effect is not supported.</summary>
	protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
	{
		if (s == null)
		{
			Debug.Log("Missing shader in " + ToString());
			isSupported = false;
			return null;
		}
		if (m2Create != null)
		{
			return m2Create;
		}
		return new Material(s);
	}

	protected void ReportAutoDisable()
	{
		Debug.LogWarning("The image effect " + ToString() + " is not supported here and stays off.");
	}
}
