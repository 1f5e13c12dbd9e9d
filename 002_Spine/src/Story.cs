/*
 * Steps through the Slide components under this object, found at Awake including inactive ones;
 * GetSlide moves the head.
 */
using UnityEngine;

public class Story : MonoBehaviour
{
	private Slide[] _slides;
	private int _head;
	public int Head => _head;

	public int Count => _slides.Length;

	public bool AtTheEnd => _head == _slides.Length - 1;

	public bool pauseGameOnShow = true;

	private void Awake()
	{
		_slides = GetComponentsInChildren<Slide>(true);
		_head = 0;
	}

	public void CloseAllSlides()
	{
		foreach (Slide s in _slides)
		{
			s.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A negative index gives slide 0, and one too large gives the last slide with a warning: with
	/// 3 slides, GetSlide(5) sets the head to 2.
	/// </summary>
	public Slide GetSlide(int index)
	{
		if (index < 0)
		{
			index = 0;
		}
		_head = _slides.Length - 1;
		if (index < _slides.Length)
		{
			_head = index;
		}
		else
		{
			Debug.LogWarning("Slide out of story!");
		}
		return _slides[_head];
	}
}
