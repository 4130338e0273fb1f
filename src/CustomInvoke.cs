/*
 * Extension methods that run an action once, or repeatedly, after a delay on a MonoBehaviour's
 * coroutines, with cancellation keyed by the action rather than by the coroutine. Each run records
 * its action's stop count when it starts and skips the action once StopInvoke has raised that
 * count, so stopping affects only runs already started.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CustomInvoke
{
	// How many times StopInvoke has been called for each action; an invoke runs its action only
	// while the count it started with still holds.
	private static readonly Dictionary<Action, int> stops = new Dictionary<Action, int>();

	public static Coroutine Invoke(this MonoBehaviour monoBehaviour, Action action, float time){
		return monoBehaviour.StartCoroutine(InvokeImpl(action, time));
	}
	public static void StopInvoke(this MonoBehaviour monoBehaviour, Action action)
	{
		stops[action] = Stops(action) + 1;
	}

	private static int Stops(Action action)
	{
		int count;
		stops.TryGetValue(action, out count);
		return count;
	}
	
	private static  System.Collections.IEnumerator InvokeImpl(Action action, float time){
		int stopped = Stops(action);
		// Real time, unaffected by Time.timeScale, unlike the repeating version.
		yield return new WaitForSecondsRealtime(time);
		if (Stops(action) == stopped)
		{
			action();
		}
	}
	
	public static Coroutine InvokeRepeating(this MonoBehaviour monoBehaviour, Action action, float delay, float repeatRete)
	{
		return monoBehaviour.StartCoroutine(InvokeRepeatingImpl(action, delay, repeatRete));
	}
	
	private static System.Collections.IEnumerator InvokeRepeatingImpl(Action action, float delay, float repeatRete)
	{
		int stopped = Stops(action);
		yield return new WaitForSeconds(delay);
		while (true)
		{
			// The first call comes after delay plus one interval.
			yield return new WaitForSeconds(repeatRete);
			if (Stops(action) != stopped)
			{
				yield break;
			}
			action();
		}
	}
}
