/*
 * Drives a collapsible advisor speech bubble that grows or shrinks by toggling width and height
 * tweens when clicked. Awake records the bubble sprite's authored size as the tween target and
 * hides all contents. Unless EnableOnStart is set, Awake also rewinds the tweens and shows the
 * dots, then loads title and content from localization keys. OnClick starts a toggle and hides the
 * contents. OnTweenFinished, which must be called when the tween ends, uses the final width to
 * decide whether to show the dots or the texts. _isPlaying is set by OnClick and cleared by
 * ResetTweens and OnTweenFinished, and it blocks clicks while a tween runs.
 */
using System;

using UnityEngine;

using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Notifications
{
    public class AdvisorBubble : MonoBehaviour
    {
		public UISprite			BubbleSprite;
		public UISprite			Dots;
		public UILabel			Title;
		public UILabel			Content;
		[SerializeField]public string			_TitleKey; 
		private string			_TitleText;
		[SerializeField]public string			_ContentKey; 		
		private string			_ContentText;
        public bool             EnableOnStart;
		
		private bool _isPlaying;

		/// <summary>
		/// Serialized starting visibility; Awake forces it to false when no bubble sprite is
		/// assigned.
		/// </summary>
		[SerializeField]
		private bool            _active	= true;

	    /// <summary>
	    /// Full bubble width taken from the sprite in Awake; OnTweenFinished treats anything under
	    /// half of it as collapsed.
	    /// </summary>
	    private int targetWidth = 1000;

        public string TitleText
        {
            get
            {
                return _TitleText;
            }
            set
            {
                _TitleText = value;
                UpdateTexts();
            }
        }

        public string ContentText
        {
            get
            {
                return _ContentText;
            }
            set
            {
                _ContentText = value;
                UpdateTexts();
            }
        }

        public bool IsActive
        {
            get { return _active;}
            set
            {
                // Assigning the current value again does nothing, so Activate's tween reset runs
                // only on a real change.
                if(value == _active) return;
                
                if(value)
                    Activate();
                
                if(!value)
                    Deactivate();

                _active = value;
            }
        }

		public void Awake()
		{	
            if(BubbleSprite != null)
            {
                // Detaching the right and top anchors keeps NGUI from recomputing the sprite's
                // size from them, which would fight the width and height tweens.
                BubbleSprite.rightAnchor.target = null;
                BubbleSprite.topAnchor.target = null;

				TweenWidth tweenWidth = GetComponentInChildren<TweenWidth>();
			    // The tweens' end value is the size authored in the scene, so toggling forward
			    // expands the bubble to that size.
			    tweenWidth.to = BubbleSprite.width;
			    targetWidth = BubbleSprite.width;

                TweenHeight tweenHeight = GetComponentInChildren<TweenHeight>();
                tweenHeight.to = BubbleSprite.height;
                
				if(_active)
                {
                    BubbleSprite.gameObject.SetActive(true);
                }
                else
                {
                     BubbleSprite.gameObject.SetActive(false);
                }
            }
            else
            {
                _active = false;
            }

            DisableContents();

            if(!EnableOnStart)
            {
                if(_active)
                {
                    ResetTweens();
                    if(Dots != null)
                    {
                        Dots.gameObject.SetActive(true);
                    }
                }
            }

            // Empty keys and the placeholder keys CONTENT_KEY and TITLE_KEY are skipped, and texts
            // already set through the properties are not overwritten.
            if(_ContentKey != "CONTENT_KEY" && !string.IsNullOrEmpty(_ContentKey) && string.IsNullOrEmpty(ContentText))
            {
                ContentText = Loca.Get(_ContentKey);
            }

            if(!String.IsNullOrEmpty(_TitleKey) && _TitleKey != "TITLE_KEY" && String.IsNullOrEmpty(TitleText))
            {
                TitleText = Loca.Get(_TitleKey);
            }
		}
		
        /// <summary>
        /// Rewinds both tweens to their start and disables them so they don't play, then refits the
        /// collider; a missing tween only logs an error.
        /// </summary>
        private void ResetTweens()
        {
            TweenHeight tweenHeight = GetComponentInChildren<TweenHeight>();
            TweenWidth tweenWidth = GetComponentInChildren<TweenWidth>();

            if(tweenHeight != null)
            {
                tweenHeight.ResetToBeginning();
                tweenHeight.enabled = false;
            }
            else
            {
                Logger.Log("[Advisor] Please add height and width tweens to the advisor text bubble!", LogLevel.ERROR);
            }

            if(tweenWidth != null)
            {
                tweenWidth.ResetToBeginning();
                tweenWidth.enabled = false;
            }
            else
            {
                Logger.Log("[Advisor] Please add height and width tweens to the advisor text bubble!", LogLevel.ERROR);
            }

            NGUITools.AddWidgetCollider(BubbleSprite.gameObject);
            _isPlaying = false;
        }

		/// <summary>
		/// Null or empty texts are not pushed, so the labels keep their previous text in that case.
		/// </summary>
		private void UpdateTexts()
		{
			if(TitleText != null && TitleText != string.Empty)
			{
			    if(Title != null)
                    Title.text = TitleText;
			}
			
			if (ContentText != null && ContentText != string.Empty)
			{
                if(Content != null)
				    Content.text = ContentText;
			}
		}
		
		private void Deactivate()
		{
            if(BubbleSprite != null)
                BubbleSprite.gameObject.SetActive(false);
				
            DisableContents();
		}

        /// <summary>
        /// Shows the sprite and rewinds the tweens to their start; the contents are left as they
        /// are.
        /// </summary>
        private void Activate()
		{
            if(BubbleSprite != null)
            {
                BubbleSprite.gameObject.SetActive(true);
            }

            ResetTweens();
		}

		public void OnClick()
		{
			// Prevent spamming
			if(_isPlaying || !_active)
				return;
			
			TweenHeight tweenHeight = GetComponentInChildren<TweenHeight>();
			TweenWidth tweenWidth = GetComponentInChildren<TweenWidth>();

            if(tweenWidth != null)
			    tweenWidth.Toggle();

	        if (tweenHeight != null)
				tweenHeight.Toggle();
			
			// Contents stay hidden while the bubble animates in either direction; OnTweenFinished
			// shows the right ones afterwards.
			DisableContents();
			_isPlaying  = true;
		}
		
		private void DisableContents()
        {
		    if(Dots != null)
		    {
		        Dots.gameObject.SetActive(false);
		    }
		    if(Title != null)
		    {
		        Title.gameObject.SetActive(false);
		    }
		    if(Content != null)
		    {
		        Content.gameObject.SetActive(false);
		    }
		}
		
		public void OnTweenFinished()
		{
		    // The threshold is the integer half of the target width. With targetWidth 1000, a
		    // final width of 499 shows the dots, and 500 or more shows title and content.
		    if (BubbleSprite.width < targetWidth / 2)
            {
                if (Dots != null)
                {
                    Dots.gameObject.SetActive(true);
                }
            }
            else
            {
                if (Title != null)
                {
                    Title.gameObject.SetActive(true);
                }
                if (Content != null)
                {
                    Content.gameObject.SetActive(true);
                }
            }

            // Refitting the collider to the bubble's new size keeps the clickable area matching
            // what is drawn.
            NGUITools.AddWidgetCollider(BubbleSprite.gameObject);
            _isPlaying = false;
		}
    }
}
