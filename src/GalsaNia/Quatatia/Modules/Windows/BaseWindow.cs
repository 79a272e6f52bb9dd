/*
 * Gives every window a shared close path: if the window has a UIPlayAnimation, closing plays it in
 * reverse and publishes the Navigate close message only after it finishes; otherwise the message
 * is published at once. The _closing flag separates the end of a close animation from the end of a
 * fade-in.
 */
using GalsaNia.Core.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Windows
{
	public abstract class BaseWindowAction
	{
	}

	public class BaseWindow : ViewModelBehavior
	{
		/// <summary>
		/// True only while a reverse close animation is running, so OnAnimFinished closes the
		/// window just once.
		/// </summary>
		private bool _closing;

		public BaseWindow()
		{

		}

		public bool ShowFadeIn{ get; set;}

		public virtual void OnCloseClicked()
		{
			var animation = GetComponent<UIPlayAnimation>();
			if (animation != null)
			{
				_closing = true;
				animation.Play(false);
			}
			else
			{
				_bus.Publish(new Navigate(this, GetType(), NavigateAction.Close, WindowMode.FullyModal));
			}
		}

		protected override void LateInit()
		{
			base.LateInit();
			if(ShowFadeIn)
				FadeIn();
			else if(transform.position.y != 0)
				transform.position = new Vector3(0f, 0f, 0f);
		}

		protected override void DeInit()
		{
			base.DeInit();
		}

		private void FadeIn() {
			var animation = GetComponent<UIPlayAnimation>();
			if (animation != null)
			{
				_closing = false;
				animation.Play(true);
			}
		}

		/// <summary>
		/// Called when either animation ends; it publishes the close only after OnCloseClicked
		/// started one.
		/// </summary>
		public void OnAnimFinished() {
			if (_closing)
				_bus.Publish(new Navigate(this, GetType(), NavigateAction.Close, WindowMode.FullyModal));
		}
	}
}
