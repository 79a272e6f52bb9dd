using UnityEngine;

/// <summary>
/// The lock over a card that the player's level does not reach yet: shown while the card is locked,
/// with the level it opens at and, when an early unlock is offered, the unlock hint.
/// </summary>
public class LockComponent : MonoBehaviour
{
	#region Editor Public Members

	public GameObject LockedState;
	public GameObject UnlockHint;
	public UILabel MinLevelLabel;

	#endregion

	#region Private Members

	private bool _locked;
	private bool _mayUnlock;
	private int _minLevel;

	#endregion

	#region Public Members

	public bool Locked
	{
		get { return _locked; }
		set
		{
			_locked = value;
			LockedState.SetActive(_locked);
		}
	}

	/// <summary>
	/// The card may be unlocked before its level (for a price).
	/// </summary>
	public bool MayUnlock
	{
		get { return _mayUnlock; }
		set
		{
			_mayUnlock = value;
			UnlockHint.SetActive(_mayUnlock);
		}
	}

	public int MinLevel
	{
		get { return _minLevel; }
		set
		{
			_minLevel = value;
			MinLevelLabel.text = _minLevel.ToString();
		}
	}

	#endregion
}
