/*
 * Shows one card during booster opening: the card is kept as a VOBoosterCard, and Refresh draws
 * the parts count, the rarity number and which face is showing. The reveal runs in three steps the
 * caller must call in order: PlayRevealRotation, FirstRotationFinished, LastRotationFinished.
 * While _tweening is set, Refresh leaves both faces alone so it does not cut into the rotation.
 * StopAllAnimations ends any step and clears both flags.
 */
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Cards.Scripts;

namespace GalsaNia.Quatatia.Modules.Booster
{
	public class BoosterCardViewModel : CardViewModel
	{
		public CardParts Parts;
		public UIWidget RevealedState;
		public UIWidget UnrevealedState;
		public UITweener RevealTween;
		public UnityEngine.ParticleSystem RevealEffect;

		public int SlotId { get; set; }

        VOBoosterCard _boosterCard;
		public VOBoosterCard BoosterCard
		{
			get
			{
				return _boosterCard;
			}
			set
			{
				_boosterCard = value;
				// Keeps the base class's Card in step with the booster card.
				base.Card = _boosterCard;
			}
		}

		public override Cards.ICard Card
		{
			get
			{
				return BoosterCard;
			}
			set
			{
				// Any card assigned here is wrapped in a new VOBoosterCard, and the getter returns
				// that wrapper, so both views of the card match.
				BoosterCard = new VOBoosterCard(value);
			}
		}

		bool _tweening = false;
        
		public bool Revealing = false;

		public override void Refresh()
		{
			base.Refresh();

			if (Parts != null)
			{
				// parts is nullable; the badge is hidden when it is null or zero.
				if (this.BoosterCard.parts != null && this.BoosterCard.parts > 0)
				{
					Parts.Label.text = this.BoosterCard.parts + string.Empty;
					Parts.gameObject.SetActive(true);
				}
				else
				{
					Parts.gameObject.SetActive(false);
				}
			}
			
			if (this.Rarity != null)
			{
                this.Rarity.text = (int)this.BoosterCard.rarity + string.Empty;
			}

			// Outside a reveal, the faces are shown to match Revealed, and rotation and scale are
			// reset.
			if (this.RevealedState != null && !_tweening)
			{
                this.RevealedState.gameObject.SetActive(BoosterCard.Revealed);
                this.RevealedState.transform.localEulerAngles = new UnityEngine.Vector3();
                this.RevealedState.transform.localScale = UnityEngine.Vector3.one;
			}

			if (this.UnrevealedState != null && !_tweening)
			{
                this.UnrevealedState.gameObject.SetActive(!BoosterCard.Revealed);
                this.UnrevealedState.transform.localScale = UnityEngine.Vector3.one;
			}
		}

		public void PlayRevealRotation()
		{
			_tweening = true;
			this.Revealing = true;
            // The reveal starts with the unrevealed face showing, whatever Revealed says.
            UnrevealedState.gameObject.SetActive(true);
            RevealedState.gameObject.SetActive(false);
			var rotation = this.UnrevealedState.GetComponent<TweenRotation>();
			rotation.ResetToBeginning();
			rotation.PlayForward();
			if (this.UnrevealedState.GetComponent<UnityEngine.Animation>() != null)
			{
				this.UnrevealedState.GetComponent<UnityEngine.Animation>().Play();
			}
		}

		public void FirstRotationFinished()
		{
			// The revealed face appears while the unrevealed one stays active until
			// LastRotationFinished.
			this.RevealedState.gameObject.SetActive(true);
			var rotation = this.RevealedState.GetComponent<TweenRotation>();
			rotation.ResetToBeginning();
			rotation.PlayForward();
			if (this.RevealedState.GetComponent<UnityEngine.Animation>() != null)
			{
				this.RevealedState.GetComponent<UnityEngine.Animation>().Play();
			}
		}

		public void LastRotationFinished()
		{
			// Hides the unrevealed face and clears both flags, so Refresh takes over again.
			this.UnrevealedState.GetComponent<TweenRotation>().ResetToBeginning();
			this.UnrevealedState.gameObject.SetActive(false);
			this._tweening = false;
			this.Revealing = false;
			if (this.RevealEffect != null)
			{
				RevealEffect.Play();
			}
		}

		public void StopAllAnimations()
		{
			if (this.UnrevealedState.GetComponent<UnityEngine.Animation>() != null)
			{
				this.UnrevealedState.GetComponent<UnityEngine.Animation>().Stop();
			}
			if (this.RevealedState.GetComponent<UnityEngine.Animation>() != null)
			{
				this.RevealedState.GetComponent<UnityEngine.Animation>().Stop();
			}
			this.UnrevealedState.GetComponent<TweenRotation>().ResetToBeginning();
			this.RevealedState.GetComponent<TweenRotation>().ResetToBeginning();
			this.UnrevealedState.GetComponent<TweenRotation>().enabled = false;
			this.RevealedState.GetComponent<TweenRotation>().enabled = false;
			this._tweening = false;
			this.Revealing = false;
		}

		public float GetTweenDuration()
		{
			// Both rotations together; for example, 0.3 plus 0.3 gives 0.6 seconds.
			return this.UnrevealedState.GetComponent<TweenRotation>().duration + this.RevealedState.GetComponent<TweenRotation>().duration;
		}

		public bool IsRevealed()
		{
			return this.BoosterCard.Revealed;
		}
	}
}
