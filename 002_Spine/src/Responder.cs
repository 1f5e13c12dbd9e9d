using UnityEngine;

/// <summary>
/// Base of components that do one thing when told to (TexerChanger, ActivatorResponder).
/// </summary>
public abstract class Responder : MonoBehaviour
{
	protected abstract void execute();
}
