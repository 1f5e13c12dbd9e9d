using UnityEngine;

/// <summary>
/// The game's label: a TextMesh on the same object, set either through Locales (SetText) or
/// as given (SetTextNoLocalisation), with a text colour.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class InterfaceText : MonoBehaviour
{
	public Color text_color = Color.white;

	private TextMesh _text_mesh;

	public TextMesh text_mesh
	{
		get
		{
			if (_text_mesh == null)
			{
				_text_mesh = GetComponent<TextMesh>();
				if (_text_mesh == null)
				{
					_text_mesh = gameObject.AddComponent<TextMesh>();
				}
			}
			return _text_mesh;
		}
	}

	/// <summary>
	/// Shows the text for key in the current language (the key itself when no text exists).
	/// </summary>
	public void SetText(string key)
	{
		text_mesh.text = Locales.get(key);
	}

	public void SetTextNoLocalisation(string text)
	{
		text_mesh.text = text;
	}

	public void change_text_color(Color color)
	{
		text_color = color;
	}
}
