using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Cards;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Rewards
{
	/// <summary>
	/// Level-up layout that plays its tweens from the start each time it is filled.
	/// </summary>
	public class LevelUpAnimatedConfig : LevelUpConfig
	{
		#region Public Fields

		public UITweener[] Tweens;

		#endregion


		#region Public Methods

		public override void Init( IEnumerable<ICard> cards, IEnumerable<VOReward> rewards )
		{
			base.Init( cards, rewards );
			foreach ( UITweener tween in Tweens )
			{
				tween.ResetToBeginning();
				tween.PlayForward();
			}
		}

		#endregion
	}
}
