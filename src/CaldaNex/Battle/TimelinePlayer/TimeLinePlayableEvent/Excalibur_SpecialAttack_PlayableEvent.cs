/*
 * Plays the Excalibur special attack. Initialize targets the defending unit and hides every
 * visual. Aim_Event scatters helper points around a spot beyond the target and draws scan lines
 * from the attacker to them. Update then eases each helper onto the target. Once every line has
 * arrived, the laser sight shows briefly and a drone launches. DroneControl flies the drone over
 * the target and then down onto it. The drone detonates within detonationRange, or on the hit cue
 * if it is still flying. After that, the object resets and returns to its pool. The fields shared
 * across these steps hold the scan, attack and drone state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

namespace CaldaNex.Battle.TimelinePlayer.TimeLinePlayableEvent
{
    public class Excalibur_SpecialAttack_PlayableEvent : Timeline_PlayableEvent, ITimeLine_PlayableEvent
    {
        [Header("Renderers")]
        public LineRenderer laser;
        public List<LineRenderer> laserScanLines;

        [Header("Drone Variables")]
        public GameObject drone;
        /// <summary>
        /// False while the drone climbs toward a point above the target, and true once it is over
        /// it and diving.
        /// </summary>
        public bool droneInPosition;
        /// <summary>
        /// This is the distance from the target, in world units, at which the drone detonates and
        /// impact is applied.
        /// </summary>
        public float detonationRange = 6f;

        private Vector3 droneSpawnPosition;

        [Header("Drone Variables")]
        public float scanTime;
        public bool scanInProgress;
        public List<Vector3> scanPoints;
        public List<GameObject> scanHelpers;
        public bool attackInProgress;
        private Vector3 scanOrigin;

        [Header("Targetting Variables")]
        public Vector3 targetting_Offset;
        public GameObject targetMarker;
        public Vector3 targetMarker_StartSize;
        public Vector3 targetMarker_EndSize;
        private GameObject target;

        [Header("Test Particles")]
        public GameObject droneImpact;

        /// <summary>
        /// Seconds since the drone launched. It is reset in AttackTarget and drives the drone's
        /// lerp factor.
        /// </summary>
        private float timer;

        public override void Initialize(TimelineController controller)
        {
            base.Initialize(controller);

            // If base initialization leaves no controller, no target is picked and nothing is
            // reset.
            if (TimelineController == null) 
                return;

            target = DefendingSquad[DefendAction.UnitIndex].gameObject;
            // Half the target's collider height, so lines aim at its middle rather than its base.
            targetting_Offset = new Vector3(0, target.GetComponent<Collider>().bounds.extents.y, 0);

            // Passing false keeps coroutines running while the state is cleared.
            ResetScan(false);
            laser.enabled = false;
            attackInProgress = false;
            scanInProgress = false;
            targetMarker.SetActive(false);
            drone.SetActive(false);
            droneSpawnPosition = drone.transform.position;

            for (int i = 0; i < laserScanLines.Count; i++)
                laserScanLines[i].SetPosition(0, AttackingSquad[AttackAction.UnitIndex].particleSpawnPosition.transform.position);
        }

        private void LaserDotSight()
        {
            laser.enabled = true;
            laser.SetPosition(0, AttackingSquad[AttackAction.UnitIndex].particleSpawnPosition.transform.position);
            laser.SetPosition(1, target.transform.position + targetting_Offset);
        }

        public override void Aim_Event()
        {
            base.Aim_Event();
            InitScan();
        }

        private void InitScan()
        {
            var origin = Vector3.zero;
            var direction = target.transform.position - transform.position;
            var dist = Vector3.Distance(transform.position, target.transform.position);
            var ray = new Ray(transform.position, direction);
            // The scan centre lies 5 units past the target, on the line from this object through
            // it.
            origin = ray.GetPoint(dist + 5f);

            foreach (var r in laserScanLines)
                r.enabled = true;

            scanInProgress = true;
            targetMarker.transform.position = target.transform.position + new Vector3(0, 0.25f, 0);
            targetMarker.transform.localScale = targetMarker_StartSize;
            targetMarker.SetActive(true);

            if (target == null) // No Targets.
            {
                ResetScan();
                Debug.LogError("No Target");
                return;
            }

            // The scan starts only when no points exist yet, so a repeated aim cue does not add
            // more helpers.
            if (scanPoints.Count == 0)
                StartCoroutine(BeginScan(target, origin));
        }
        
        private void Update()
        {
            #region ScanLines
            if (scanInProgress)
            {
                int completedCount = 0;

                for (int i = 0; i < laserScanLines.Count; i++)
                {
                    if (laserScanLines[i].enabled)
                    {
                        // Each frame the helper moves 2 × deltaTime of its remaining distance to
                        // the target. At 60 fps that is about 3.3% per frame, so it slows as it
                        // nears.
                        var pos = Vector3.Lerp(scanHelpers[i].transform.position, target.transform.position + targetting_Offset, Time.deltaTime * 2);

                        // A line counts as done once its helper is within 0.5 units of the target
                        // point. The line is then disabled, and it is counted on later frames.
                        if (Vector3.Distance(scanHelpers[i].transform.position, target.transform.position + targetting_Offset) <= 0.5f)
                        {
                            laserScanLines[i].enabled = false;
                        }
                        else
                        {
                            scanHelpers[i].transform.position = pos;
                            laserScanLines[i].SetPosition(1, pos);
                        }
                    }
                    else
                        completedCount++;
                }

                // All lines done ends the scan. ResetScan(false) is used so that the TargetSighted
                // coroutine just started is not stopped.
                if (completedCount == laserScanLines.Count)
                {
                    scanInProgress = false;
                    StartCoroutine(TargetSighted());
                    attackInProgress = true;
                    ResetScan(false);
                    LaserDotSight();
                }

                if (targetMarker.activeInHierarchy)
                {
                    var currentScale = targetMarker.transform.localScale;
                    var scaleTarget = targetMarker_EndSize;
                    // The marker grows toward its end size by deltaTime of the remaining
                    // difference each frame. It changes only while the scan runs.
                    var scale = Vector3.Lerp(currentScale, scaleTarget, Time.deltaTime * 1);
                    targetMarker.transform.localScale = scale;
                }
            }
            #endregion
            #region DroneControl
            DroneControl();
            #endregion
        }

        /// <summary>
        /// Creates one helper child per scan line. It then places each helper at a random point
        /// within 8 units of the scan origin, with a random 0.1–0.2 s pause between lines.
        /// </summary>
        private IEnumerator BeginScan(GameObject target, Vector3 scanOrigin)
        {
            var lineRendererOrigin = AttackingSquad[AttackAction.UnitIndex].particleSpawnPosition.transform.position;

            for (int i = 0; i < laserScanLines.Count; i++)
            {
                GameObject helper = new GameObject("scanHelper" + i);
                scanHelpers.Add(helper);
                helper.transform.SetParent(transform);
            }

            for (int i = 0; i < laserScanLines.Count; i++)
            {
                var targetScatterPos = scanOrigin + Random.insideUnitSphere * 8;
                scanPoints.Add(targetScatterPos);
                scanHelpers[i].transform.position = targetScatterPos;

                yield return  new WaitForSeconds(Random.Range(0.1f, 0.2f));

                laserScanLines[i].SetPosition(0, lineRendererOrigin);
                laserScanLines[i].SetPosition(1, scanHelpers[i].transform.position);
            }
        }

        private IEnumerator TargetSighted()
        {
            if (attackInProgress)
                yield return null;

            LaserDotSight();

            yield return new WaitForSeconds(0.1f);

            // After the 0.1 s laser-sight pause, the drone attack starts only if no new scan has
            // begun.
            if (!scanInProgress)
            {
                StartCoroutine(AttackTarget());
                ResetLineRenderer(laser);
            }
        }

        private IEnumerator AttackTarget()
        {
            yield return new WaitForSeconds(0.1f);

            ResetScan();

            attackInProgress = true;
            scanInProgress = false;
            droneInPosition = false;
            // The drone launches from the attacker's particle spawn point, and timer is zeroed so
            // the flight lerp starts from there.
            drone.transform.position = AttackingSquad[AttackAction.UnitIndex].particleSpawnPosition.transform.position;
            drone.SetActive(true);
            timer = 0f;

            ResetLineRenderer(laser);
            targetMarker.SetActive(false);
        }

        private void DroneControl()
        {
            if (!drone.activeInHierarchy)
                return;

            if (attackInProgress && target != null && drone.activeInHierarchy && !droneInPosition)
            {
                // The lerp factor is timer × 3, clamped at 1, so the drone reaches the point 6
                // units above the target about 0.33 s after launch. Being within 4 units
                // horizontally switches it to the dive.
                drone.transform.position = Vector3.Lerp(AttackingSquad[AttackAction.UnitIndex].particleSpawnPosition.transform.position, target.transform.position + new Vector3(0, 6f, 0), timer * 3f);

                if (Vector3.Distance(drone.transform.position.XZ(), target.transform.position.XZ()) <= 4f)
                    droneInPosition = true;
            }

            if (attackInProgress && target != null && drone.activeInHierarchy && droneInPosition)
            {
                // The dive uses the same timer-based factor but ends at the target itself. The
                // lerp still starts at the attacker, not at the drone's current position.
                drone.transform.position = Vector3.Lerp(AttackingSquad[AttackAction.UnitIndex].particleSpawnPosition.transform.position, target.transform.position, timer * 3f);
            }

            if (target != null && drone.activeInHierarchy)
            {
                // Any frame with the active drone within detonationRange hides the drone and
                // applies impact at its position.
                if (Vector3.Distance(drone.transform.position, target.transform.position) <= detonationRange)
                {
                    drone.SetActive(false);
                    OnProjectileImpact(DefendingSquad[DefendAction.UnitIndex], null, drone.transform, true);
                }
            }

            timer += Time.deltaTime;
        }

        public override void Hit_Event()
        {
            base.Hit_Event();

            // If the drone has not yet detonated when the hit cue arrives, impact is forced here
            // so it is not lost.
            if (drone.activeInHierarchy)
            {
                drone.SetActive(false);
                OnProjectileImpact(DefendingSquad[DefendAction.UnitIndex], null, drone.transform, true);
            }

            Repool(0f);
        }

        public void Repool(float rePoolAfter)
        {
            StartCoroutine(DespawnInSeconds(rePoolAfter));
        }

        /// <summary>
        /// Clears scan objects and the laser, puts the drone back where Initialize found it, and
        /// drops the target so DroneControl's target checks fail. It despawns only if the object is
        /// still active.
        /// </summary>
        private IEnumerator DespawnInSeconds(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            ResetScan();
            ResetLineRenderer(laser);
            drone.transform.position = droneSpawnPosition;
            target = null;
            if (gameObject.activeInHierarchy)
                MyPool.Despawn(this);
        }
        
        /// <summary>
        /// Destroys every helper object and collapses all lines. By default it also stops every
        /// coroutine on this object, which ends any pending scan, sight or despawn steps.
        /// </summary>
        private void ResetScan(bool stopCoroutines = true)
        {
            if (stopCoroutines)
                StopAllCoroutines();

            scanPoints.Clear();

            foreach (var h in scanHelpers)
                Destroy(h);

            scanHelpers.Clear();

            foreach (var r in laserScanLines)
                ResetLineRenderer(r);

            ResetLineRenderer(laser);
        }

        /// <summary>
        /// Hides a line and collapses both ends onto this object's position.
        /// </summary>
        private void ResetLineRenderer(LineRenderer renderer)
        {
            renderer.enabled = false;
            renderer.SetPosition(0, transform.position);
            renderer.SetPosition(1, transform.position);
        }
    }
}
