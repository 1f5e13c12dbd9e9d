using UnityEngine;
using UnityEngine.UI;

namespace SolmeLin
{
	/// <summary>
	/// Base of the uGUI buttons: a click on the Button on this object calls OnClick while the view
	/// is subscribed.
	/// </summary>
	public abstract class ButtonView : StateableActor
	{
		protected Button _button;
		protected Image _image;

		protected override void Awake()
		{
			base.Awake();
			CacheComponents();
		}

		public override bool Initialize()
		{
			// Also reached before Awake (a subclass Awake that skips base.Awake).
			CacheComponents();
			return base.Initialize();
		}

		public override bool Subscribe()
		{
			if (base.Subscribe())
			{
				CacheComponents();
				_button.onClick.AddListener(OnClick);
				return true;
			}
			return false;
		}

		public override bool Unsubscribe()
		{
			if (base.Unsubscribe())
			{
				if (_button != null)
				{
					_button.onClick.RemoveListener(OnClick);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Called when the Button is clicked.
		/// </summary>
		protected virtual void OnClick()
		{
		}

		private void CacheComponents()
		{
			if (_button == null)
			{
				_button = GetComponent<Button>();
				if (_button == null)
				{
					_button = gameObject.AddComponent<Button>();
				}
			}
			if (_image == null)
			{
				_image = GetComponent<Image>();
				if (_image == null)
				{
					_image = gameObject.AddComponent<Image>();
				}
			}
		}
	}
}
