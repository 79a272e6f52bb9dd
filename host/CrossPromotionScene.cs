// The cross-promotion module's part of the scene, as the editor sets it up: the module with its
// texture cache and app plugin on the Bootstrap object, and its popup prefab holding two menu
// buttons (other games, promotions), each with its menu. Their layout is blank placeholder art.
using System.Reflection;
using Alvario.Cache;
using Alvario.Modules.CrossPromotion;
using UnityEngine;

namespace GameHost
{
	public static class CrossPromotionScene
	{
		public static void Add( GameObject bootstrap )
		{
			bootstrap.AddComponent<TextureCache>();
			bootstrap.AddComponent<WhatsUpPlugin>();
			var module = bootstrap.AddComponent<CrossPromotionModule>();

			var popup = GameObject.CreatePlaceholder( "CrossPromotionPopUp" );
			popup.AddComponent<CrossPromotionPopUp>().MenuButtonPrefabList.AddRange( new[] { MenuButton<GamesMenu>( "Games" ), MenuButton<PromoMenu>( "Promo" ) } );
			SetField( module, "PopUpPrefab", popup );
			SetField( module, "EventSystemPrefab", GameObject.CreatePlaceholder( "EventSystem" ) );
		}

		static GameObject MenuButton<T>( string name ) where T : CrossPromotionMenu
		{
			var button = GameObject.CreatePlaceholder( name + "Button" );
			var menu = GameObject.CreatePlaceholder( name + "Menu" );
			menu.transform.parent = button.transform;
			menu.AddComponent<T>();
			return button;
		}

		static void SetField( CrossPromotionModule module, string name, GameObject value )
		{
			typeof( CrossPromotionModule ).GetField( name, BindingFlags.Instance | BindingFlags.NonPublic ).SetValue( module, value );
		}
	}
}
