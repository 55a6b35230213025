using UnityEngine;
using System.Collections;

/// <summary>
/// Runs coroutines from static code on a hidden runner object kept over scene loads.
/// </summary>
public class StaticCoroutine : MonoBehaviour
{
	static StaticCoroutine runner;

	/// <summary>
	/// Starts the routine on the runner, made on first use; it runs up to its first yield before
	/// this returns.
	/// </summary>
	public static void DoCoroutine(IEnumerator _routine)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("StaticCoroutine");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<StaticCoroutine>();
		}
		runner.StartCoroutine(_routine);
	}
}
