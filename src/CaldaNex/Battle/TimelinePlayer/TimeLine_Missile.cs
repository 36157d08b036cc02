/*
 * Flies a pooled missile from its spawn point toward a guard and either hits the guard or swerves
 * past it. FireProjectile records the target and a detonation range equal to the guard collider's
 * width, then starts ProjectileEffect. Each frame, ProjectileEffect calls MissileBehaviour to turn
 * and advance the missile until it comes within that range or six seconds pass. With an impact
 * callback, that callback runs on arrival; without one, CalculateMiss builds an aim point beyond
 * the guard, and arriving there makes the guard dodge. Either way Repool destroys that aim point
 * and returns the missile to its pool.
 */
using CaldaNex.Data.Battle;
using CaldaNex.Data.Battle.Character;
using CaldaNex.Effects;
using UnityEngine;

namespace CaldaNex.Battle.TimelinePlayer
{
	public class TimeLine_Missile : Timeline_ProjectileBase
	{
		private float timer = 0f;
		public Transform target;
		public GuardObject targetGuard;
		private float distanceToTarget;
		private GameObject missObj;

		//Missile specfic Variables
		[Header("Missile specific Variables")]
		public float missileSpeed = 5f;

		private float missileTurnSpeed;
		private float randomOffset = 0;
		private float duration = 6f;
		private float speed = 100f;
		private float detonationRange = 6f;


		public override void FireProjectile(GuardObject targetGuard, ShotData shotData, OnImpact impactCallback = null)
		{
			timer = 0f;
			target = targetGuard.transform;
			this.targetGuard = targetGuard;
			// Detonation triggers within one collider width of the target position, e.g. a guard 4
			// units wide is hit at 4 units or closer; this range stays the guard's width even
			// after a miss point becomes the target.
			detonationRange = targetGuard.transform.GetComponent<Collider>().bounds.size.x;


			distanceToTarget = Vector3.Distance(transform.position, target.position);
			// A callback selects the hitting path; without one, ProjectileEffect aims at a miss
			// point and makes the guard dodge.
			if (impactCallback != null)
			{
				StartCoroutine(ProjectileEffect(shotData, impactCallback));
			}
			else
			{
				StartCoroutine(ProjectileEffect(shotData));
			}
		}

		private Transform CalculateMiss()
		{
			var pos = transform.position;
			var height = target.transform.GetComponent<Collider>().bounds.size.y / 2;
			var miss = new GameObject().transform;
			// The BoxCollider lets ProjectileEffect read bounds from this aim point exactly as it
			// does from a guard.
			miss.gameObject.AddComponent<BoxCollider>();
			miss.name = "Missile-Miss";
			var offset = target.transform.position - pos;
			// Trace: missile at (0,0,0), target at (0,0,30) with half height 1 gives roughly
			// (0,1,10), then adding offset (0,0,30) puts the point near (0,1,40), ten units past
			// the target.
			var missBounds = new Vector3(
				  Random.Range(target.position.x - .25f, target.position.x + .25f),
				  Random.Range(target.position.y + height - .25f, target.position.y + height + .25f),
				  (target.position.z - 20f)) + offset;

			miss.transform.position = missBounds;
			// Kept so DespawnInSeconds can destroy the point when the missile is repooled.
			missObj = miss.gameObject;
			return miss;
		}

		//load the aiming bulls-eye
		private System.Collections.IEnumerator ProjectileEffect(ShotData shotData, OnImpact onImpact = null)
		{
			timer = 0f;
			var origin = transform.position;

			if (onImpact == null)
			{
				target = CalculateMiss();
				onImpact = OnImpactDodge;
			}

			var height = target.transform.GetComponent<Collider>().bounds.size.y / 2;

			var targetBounds = new Vector3(
				  Random.Range(target.position.x - .25f, target.position.x + .25f),
				  Random.Range(target.position.y + height - .25f, target.position.y + height + .25f),
				  Random.Range(target.position.z - .25f, target.position.z + .25f));

			transform.LookAt(targetBounds);
			transform.position = origin;

			// The loop ends after six seconds of frame time even if nothing was reached, and the
			// Repool after it still cleans up.
			while (timer < duration)
			{
				timer += Time.deltaTime;

				if (target != null)
				{
					MissileBehaviour();

					distanceToTarget = Vector3.Distance(transform.position, target.position);
					if (distanceToTarget <= detonationRange)
					{
						// On the miss path this runs OnImpactDodge once the missile nears the aim
						// point.
						if (onImpact != null && targetGuard != null)
						{
							onImpact(targetGuard, shotData, transform, isLastHit);
						}

						Repool(0);
						yield break;
					}
				}

				yield return new WaitForEndOfFrame();
			}

			Repool(0);
		}

		private void OnImpactDodge(GuardObject hitguard, ShotData shotData, Transform hitpoint, bool islasthit)
		{
			targetGuard.Dodge();
		}

		private void MissileBehaviour()
		{
			// For the first 0.1 s the turn rate and spread keep whatever they were last set to
			// (zero on a fresh instance).
			if (timer > .1f)
			{
				//larger offset, slow turn if guard is far away
				if ((target.position - transform.position).magnitude > 25f)
				{
					randomOffset = 500f;
					missileTurnSpeed = 90f;
				}
				//less distracted and faster turn around when close to the mark
				else
				{
					randomOffset = 5f;
					if ((target.position - transform.position).magnitude < 75f)
					{
						missileTurnSpeed = 360f;
					}
				}
			}

			//add a bit of randomness
			var targetDirection = target.position - transform.position + Random.insideUnitSphere * randomOffset;
			targetDirection.Normalize();

			// At 90 degrees per second and 60 fps the heading changes at most 1.5 degrees a frame;
			// close in, 360 allows 6.
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(targetDirection), missileTurnSpeed * Time.deltaTime);

			transform.Translate(Vector3.forward * missileSpeed * Time.deltaTime);
			distanceToTarget = Vector3.Distance(transform.position, target.position);
		}

		//re-add to pool after a few seconds
		public void Repool(float rePoolAfter)
		{
			StartCoroutine(DespawnInSeconds(rePoolAfter));
		}
		private System.Collections.IEnumerator DespawnInSeconds(float seconds)
		{
			yield return new WaitForSeconds(seconds);

			if (missObj != null)
				Destroy(missObj);

			StopAllCoroutines();
			if (Spawned)
				parentPool.Despawn(this);
		}
	}
}
