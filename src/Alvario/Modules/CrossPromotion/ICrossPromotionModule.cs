using System;
using Alvario.Modules.Core;

namespace Alvario.Modules.CrossPromotion
{
	/// <summary>
	/// The cross-promotion popup: opened and closed with events, told the player and game it runs
	/// for.
	/// </summary>
	public interface ICrossPromotionModule : IModule
	{
		event Action OnOpenCrossPromotion;

		event Action OnCloseCrossPromotion;

		void OpenCrossPromotion();

		void CloseCrossPromotion();

		void SetUserID( int userID );

		void SetGameID( int gameID );
	}
}
