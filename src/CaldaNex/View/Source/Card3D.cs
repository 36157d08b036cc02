/*
 * Places a 3D card model so that it tracks a 2D UI pivot as seen from a camera. Initialize stores
 * the camera, source entry and pivot, spawns the card prefab for the entry's source id, turns on
 * following and plays a randomized idle animation. Each frame, Update casts a ray from the camera
 * toward the pivot plus offset, against the positioning-wall layer, to get a distance. While
 * following, it places the card that far along the same ray. Dispose destroys the spawned model
 * and then this object.
 */
using CaldaNex.ScriptableObjects;
using UnityEngine;

namespace CaldaNex.View.Source
{
    public class Card3D : MonoBehaviour
    {
        public bool IsFollowingPivot { get; set; }
        
        public Vector3 OffsetFromPivot2D;

        public float DistanceFromCamera;
        public Vector3 TargetPosition;

        public Transform SpawnContainer;
        public Animator Animator;
        public SourceAssetsCollectionScriptableObject SourceAssetsCollection;

        public float IdleAnimationRandomMinPlaybackTime;
        public float IdleAnimationRandomMaxPlaybackTime = .5f;
        public float IdleAnimationRandomMinSpeed = .5f;
        public float IdleAnimationRandomMaxSpeed = 1f;
        private Camera _camera;
        private SourceEntry _sourceEntry;
        private RectTransform _pivot2DRectTransform;
        private GameObject _spawnedGameObject;
        private BoxCollider _positioningWallCollider;
        
        public GameObject rarityEffect;

        public void Initialize(
                Camera camera,
                SourceEntry sourceEntry, 
                RectTransform pivot2DRectTransform,
                BoxCollider positioningWallCollider
        )
        {
            _camera = camera;
            _sourceEntry = sourceEntry;
            _pivot2DRectTransform = pivot2DRectTransform;

            // Spawn must run before PlayIdleAnimation, which rotates _spawnedGameObject.
            Spawn();

            IsFollowingPivot = true;

            PlayIdleAnimation();
        }

        public void Dispose()
        {
            Destroy(_spawnedGameObject);
            Destroy(gameObject);
        }

        private void Update()
        {
            UpdateDistanceFromCamera();

            if (IsFollowingPivot && _pivot2DRectTransform != null)
            {
                FollowPivotUpdatePosition();
            }
        }

        private void UpdateDistanceFromCamera()
        {
            Vector3 direction = (_pivot2DRectTransform.position + OffsetFromPivot2D) - _camera.transform.position;
            direction.Normalize();

            // Only colliders on this layer mask can stop the ray.
            int layerMask = UnityConstants.Layers.Card3DPositioningWallMask;
            
            if (Physics.Raycast(_camera.transform.position, direction, out RaycastHit hit, Mathf.Infinity, layerMask))
            {
                // Example: camera at the origin, pivot plus offset at (0, 0, 10) and a wall hit 12
                // units away gives 12. FollowPivotUpdatePosition then puts the card at (0, 0, 12).
                DistanceFromCamera = hit.distance;
            }
            else
            {
                // Fallback distance used when the ray hits no wall.
                DistanceFromCamera = 20f;
            }

            TargetPosition = _camera.transform.position + direction;
        }

        public void PlayIdleAnimation()
        {
            Animator.enabled = true;
            transform.rotation = Quaternion.identity;
            _spawnedGameObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            // Random.Range on floats can return either bound. With the defaults, playback time
            // falls in [0, 0.5] and speed in [0.5, 1].
            Animator.playbackTime = Random.Range(IdleAnimationRandomMinPlaybackTime, IdleAnimationRandomMaxPlaybackTime);
            Animator.speed = Random.Range(IdleAnimationRandomMinSpeed, IdleAnimationRandomMaxSpeed);
        }

        public void StopIdleAnimation()
        {
            Animator.enabled = false;
            // Over 0.1 s, returns the model to the 180° Y facing that Spawn sets, now that the
            // disabled Animator no longer drives it.
            LeanTween.rotate(_spawnedGameObject, new Vector3(0f,180f,0), 0.1f);
        }

        public void SlideToPivotPosition()
        {
            IsFollowingPivot = false;
            // FollowPivotUpdatePosition writes a world-space point into localPosition, which only
            // matches world space once the card has no parent. Scale is reset so that no inherited
            // scale remains.
            transform.SetParent(null);
            transform.localScale = Vector3.one;
            IsFollowingPivot = true;
        }

        private void FollowPivotUpdatePosition()
        {
            Vector3 direction = (_pivot2DRectTransform.position + OffsetFromPivot2D) - _camera.transform.position;
            direction.Normalize();
            direction *= DistanceFromCamera;
            transform.localPosition = _camera.transform.position + direction;
        }

        private void Spawn()
        {
            string path = SourceAssetsCollection.GetCardPrefabPath(_sourceEntry.SourceData.SourceId);
            _spawnedGameObject = Instantiate(Resources.Load<GameObject>(path), SpawnContainer);
            _spawnedGameObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            // Null when the prefab has no child with this name; the rarity methods below then do
            // nothing.
            rarityEffect = _spawnedGameObject.transform.Find("SourceTicket_Effect_RarityOutline")?.gameObject;
        }

        public void ToggleRarityEffectOnCard()
        {
            // Uses activeInHierarchy, so an effect that is hidden only by an inactive parent gets
            // switched on rather than off.
            rarityEffect?.SetActive(!rarityEffect.activeInHierarchy);
        }

        public void EnableRarityEffectOnCard()
        {
            rarityEffect?.SetActive(true);
        }
    }
}
