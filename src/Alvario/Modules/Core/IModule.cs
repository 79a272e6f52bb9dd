using System;

namespace Alvario.Modules.Core
{
	/// <summary>
	/// A module the ModuleManager keeps: told when it is registered and when the game has loaded.
	/// </summary>
	public interface IModule : IDisposable
	{
		void OnRegister();

		void OnGameInitialized();
	}
}
