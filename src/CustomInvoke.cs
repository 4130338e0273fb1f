using System;
using System.Collections.Generic;
using UnityEngine;

public static class CustomInvoke
{
	public static Coroutine Invoke(this MonoBehaviour monoBehaviour, Action action, float time){
		return monoBehaviour.StartCoroutine(InvokeImpl(action, time));
	}
	public static void StopInvoke(this MonoBehaviour monoBehaviour, Action action)
	{
		monoBehaviour.StopCoroutine(action.Method.Name);
	}
	
	private static  System.Collections.IEnumerator InvokeImpl(Action action, float time){
		// Realtime wait, so this delay ignores Time.timeScale; InvokeRepeating uses scaled time
		// and stalls while timeScale is 0.
		yield return new WaitForSecondsRealtime(time);
		action();
	}
	
	public static Coroutine InvokeRepeating(this MonoBehaviour monoBehaviour, Action action, float delay, float repeatRete)
	{
		return monoBehaviour.StartCoroutine(InvokeRepeatingImpl(action, delay, repeatRete));
	}
	
	private static System.Collections.IEnumerator InvokeRepeatingImpl(Action action, float delay, float repeatRete)
	{
		// First call comes after delay plus one repeatRete: delay 1, rate 2 calls at 3s, 5s, 7s.
		yield return new WaitForSeconds(delay);
		while (true)
		{
			yield return new WaitForSeconds(repeatRete);
			action();
		}
	}
}
