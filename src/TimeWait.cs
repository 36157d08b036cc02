/*
 * Schedules a callback for the time a projectile needs to cover the distance between two points at
 * a given speed.
 */
using System;
using System.Collections.Generic;

using CaldaNex.Interfaces;

using MovementEffects;

using UnityEngine;

using Zenject;

public class TimeWait
{
	private ICoroutineController _coroutineHelper;

	[Inject]
	public TimeWait(ICoroutineController aCoroutineHelper)
	{
		_coroutineHelper  = aCoroutineHelper;
	}
	
	private IEnumerator<float> WaitForSeconds(float aSeconds, Action aAction)
	{
		yield return Timing.WaitForSeconds(aSeconds);
		aAction();
	}

	public void CalculateProjectileTime(Vector3 aStartPos, Vector3 aGoalPos, float aProjectileSpeed, Action	aAction)
	{
		Vector3 direction        = aStartPos - aGoalPos;
		float   distanceToTarget = direction.magnitude;
		// Time is distance over speed, so 10 units at 5 per second waits 2 seconds. The
		// subtraction order does not matter, since only the magnitude is used.
		float   waitTime         = distanceToTarget / aProjectileSpeed;

		_coroutineHelper.RunCoroutine(WaitForSeconds(waitTime, aAction));
	}
}
