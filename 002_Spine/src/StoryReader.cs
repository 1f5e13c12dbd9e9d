using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a story: its slides one at a time (Next), until the last one or Skip, then raises
/// storyClosed. The story is a child Story named after its id, or else the prefab
/// Resources/stories/&lt;storyID&gt; instantiated under the reader. A story that cannot be found
/// closes at once, so the level flow goes on.
/// </summary>
public class StoryReader : MonoBehaviour
{
	public const string STORY_FOLDER = "stories/";

	[Header("Buttons")]
	public Button buttonNext;
	public Button buttonSkip;

	private Story _story;
	private bool _storyLoaded;
	private bool _activatedReader;
	private bool _pausedGame;
	private float _timeScaleBefore = 1f;
	private bool _buttonsHooked;

	private void Awake()
	{
		HookButtons();
	}

	public void PlayStory(string storyID)
	{
		HookButtons();

		// A story still open is closed without reporting, the new one takes its place.
		if (_story != null)
		{
			EndStory();
		}

		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
			_activatedReader = true;
		}

		_story = FindStory(storyID);
		if (_story == null)
		{
			Debug.LogWarning("StoryReader: no story " + storyID);
			Close();
			return;
		}

		_story.gameObject.SetActive(true);
		if (_story.Count == 0)
		{
			Close();
			return;
		}

		if (_story.pauseGameOnShow)
		{
			_timeScaleBefore = Time.timeScale;
			Time.timeScale = 0f;
			_pausedGame = true;
		}

		ShowSlide(0);
	}

	/// <summary>
	/// Shows the next slide, or closes the story after the last one.
	/// </summary>
	public void Next()
	{
		if (_story == null)
		{
			return;
		}
		if (_story.AtTheEnd)
		{
			Close();
		}
		else
		{
			ShowSlide(_story.Head + 1);
		}
	}

	public void Skip()
	{
		Close();
	}

	/// <summary>
	/// Hides the story, restores the time scale and raises storyClosed.
	/// </summary>
	public void Close()
	{
		EndStory();
		if (_activatedReader)
		{
			_activatedReader = false;
			gameObject.SetActive(false);
		}
		GlobalEventManager.Events.storyClosed();
	}

	private void ShowSlide(int index)
	{
		_story.CloseAllSlides();
		Slide slide = _story.GetSlide(index);
		slide.gameObject.SetActive(true);
		if (!string.IsNullOrEmpty(slide.soundId))
		{
			Audio.play(slide.soundId);
		}
	}

	private void EndStory()
	{
		if (_story != null)
		{
			if (_story.Count > 0)
			{
				_story.CloseAllSlides();
			}
			if (_storyLoaded)
			{
				Destroy(_story.gameObject);
			}
			else
			{
				_story.gameObject.SetActive(false);
			}
		}
		_story = null;
		_storyLoaded = false;

		if (_pausedGame)
		{
			_pausedGame = false;
			Time.timeScale = _timeScaleBefore;
		}
	}

	private Story FindStory(string storyID)
	{
		foreach (Story story in GetComponentsInChildren<Story>(true))
		{
			if (story.gameObject.name == storyID)
			{
				return story;
			}
		}

		GameObject prefab = Resources.Load<GameObject>(STORY_FOLDER + storyID);
		if (prefab == null)
		{
			return null;
		}
		GameObject instance = Instantiate(prefab);
		instance.name = storyID;
		instance.transform.SetParent(transform);
		Story loaded = instance.GetComponent<Story>();
		if (loaded == null)
		{
			Destroy(instance);
			return null;
		}
		_storyLoaded = true;
		return loaded;
	}

	private void HookButtons()
	{
		if (_buttonsHooked)
		{
			return;
		}
		_buttonsHooked = true;
		if (buttonNext != null)
		{
			buttonNext.onClick.AddListener(Next);
		}
		if (buttonSkip != null)
		{
			buttonSkip.onClick.AddListener(Skip);
		}
	}
}
