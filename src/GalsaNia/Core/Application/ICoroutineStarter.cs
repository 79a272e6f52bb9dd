using System.Collections;
using UnityEngine;

namespace GalsaNia.Core.Application
{
	/// <summary>
	/// Runs coroutines for objects that are not components (Bootstrap implements it).
	/// </summary>
	public interface ICoroutineStarter
	{
		void StartCoroutine( IEnumerator coroutine );

		Coroutine GetNewCouroutine( IEnumerator coroutine );
	}
}
