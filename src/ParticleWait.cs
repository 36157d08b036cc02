/*
 * Runs a callback once a particle system's configured duration, or a fraction of it, has passed.
 * It counts scaled frame time in a coroutine started on the injected coroutine controller. The
 * duration is read from the main module on every frame, so a change made while waiting takes
 * effect.
 */
using System;
using System.Collections.Generic;

using CaldaNex.Interfaces;

using MovementEffects;

using UnityEngine;

using Zenject;

public class ParticleWait
{
	private ICoroutineController _coroutineHelper;

	[Inject]
	public ParticleWait(ICoroutineController aCoroutineHelper)
	{
		_coroutineHelper  = aCoroutineHelper;
	}

	public void WaitForSystem(ParticleSystem aSystem, Action aCallback)
	{
		_coroutineHelper.RunCoroutine(Wait(aSystem, aCallback));
	}

	public void WaitForSystem(ParticleSystem aSystem, float aPercentage, Action aCallback)
	{
		_coroutineHelper.RunCoroutine(Wait(aSystem, aPercentage, aCallback));
	}

	private IEnumerator<float> Wait(ParticleSystem aSystem, Action aCallback)
	{
		float t = 0;
		while (t < aSystem.main.duration)
		{
			t += Time.deltaTime;
			yield return Timing.WaitForOneFrame;
		}

		aCallback.Invoke();
	}
	
	private IEnumerator<float> Wait(ParticleSystem aSystem, float aPercentage, Action aCallback)
	{
		float t = 0;
		// aPercentage is a fraction: 0.5 on a 2-second system calls back after about 1 second,
		// while 0 or less calls back without waiting a frame.
		while (t / aSystem.main.duration < aPercentage)
		{
			t += Time.deltaTime;
			yield return Timing.WaitForOneFrame;
		}

		aCallback.Invoke();
	}
}
