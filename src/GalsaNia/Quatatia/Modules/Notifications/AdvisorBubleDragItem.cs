/*
 * Forwards press and drag events to a scroll view and treats a release without any drag as a click
 * on the parent advisor bubble.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using UnityEngine;

using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Notifications
{	
	public class AdvisorBubleDragItem : MonoBehaviour
	{
		public UIScrollView ScrollView;
		public AdvisorBubble AdvisorBubblePar;

		private bool _dragging;
		
		private void OnPress (bool pressed)
		{
			ScrollView.Press(pressed);
		}
		
		private void OnDrag (Vector2 delta)
		{
			_dragging = true;
			
			if (ScrollView && NGUITools.GetActive(this))
			{
				ScrollView.Drag();
			}
		}
		
		public void OnRelease()
		{
			if(!_dragging)
				AdvisorBubblePar.OnClick();
			
			// Reset after every release so the next press starts as a potential click.
			_dragging = false;
		}
	}
}
