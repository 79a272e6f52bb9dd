// Plays the engine's part of starting the game: builds the scene the game expects, then runs the
// frame loop, which reads device commands (tree, click, send, type, key, wait, quit) from stdin.
using UnityEngine;

namespace GameHost
{
	public static class Program
	{
		public static void Main( string[] args )
		{
			Scene.Build();
			Player.Run();
		}
	}
}
