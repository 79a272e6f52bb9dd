// Stand-in for the iTween animation asset: ScaleTo jumps to its end scale at once.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		if (target != null && args["scale"] is Vector3 scale)
			target.transform.localScale = scale;
	}
}
