using System;
using System.Collections;
using UnityEngine;
using Zenject;

namespace CaldaNex.Components
{
    /// <summary>
    /// Drives the placement screen camera; Update applies the pose for CurrentMode every frame, so
    /// anything else that moves this transform is overwritten on the next frame.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class PlacementCameraControl : MonoBehaviour
    {
        /// <summary>
        /// States of the camera
        /// </summary>
        public enum EPlacementCameraMode
        {
            TopDown,
            Rail,
            Orbit
        }
    
        /// <summary>
        /// The current view state of the camera 
        /// </summary>
        public EPlacementCameraMode CurrentMode;

        /// <summary>
        /// Top Down Values
        /// </summary>
        [Space(10)]
        [Header("Top Down ")]
        public Vector3 topDownPosition;
        public Vector3 topDownRotation;
        public float maxTopDownDistance;
        public float minTopDownDistance;
        public float topDownDistance;
    
        /// <summary>
        /// Rail Values are based on an imaginary square, the center point of that square can be freely moved, the transforms
        /// are the sides of this square, inside the sides the distance offsets can be manipulated with
        /// </summary>
        [Space(10)]
        [Header("Rail Values")]
        public Transform zForward;
        public Transform zBackward;
        public Transform xLeft;
        public Transform xRight;
        public float maxRailDistance;
        public float minRailDistance;
        public float railDistance;
        public float maxRailHeight;
        public float minRailHeight;
        public float railHeight;
        public float railMoveSpeed;
        public float railAngle;
        public Vector2 currentAxis;

        /// <summary>
        /// Orbit values
        /// CENTER: the point from where you look
        /// </summary>
        [Space(10)]
        [Header("Orbit Values")]
        public Transform center;
        public float maxOrbitDistance;
        public float minOrbitDistance;
        public float orbitDistance;
        private Camera myCamera;

        public enum ERailSide
        {
            Foward,
            Left,
            Back,
            Right
        }

        /// <summary>
        /// Which side of the rail square the camera sits on; stepping past either end of
        /// currentPosition moves it to the neighbouring side.
        /// </summary>
        private ERailSide _currentSide;

        /// <summary>
        /// Normalised position along the current side, kept within 0 to 1 by Moved, where 0 and 1
        /// are the two ends of the side's Lerp.
        /// </summary>
        [Range(0.0f, 1.0f)]
        private float currentPosition;

        /// <summary>
        /// Compared against CurrentMode in Rail to detect the first frame after a mode switch, so
        /// it must be written only after the mode's method has run.
        /// </summary>
        private EPlacementCameraMode previousMode;

        [Inject]
        public void Construct()
        {
            myCamera = GetComponent<Camera>();
        }

        // Update is called once per frame
        public void Update()
        {
            switch (CurrentMode)
            {
                case EPlacementCameraMode.TopDown:
                    TopDown();
                    break;
                case EPlacementCameraMode.Rail:
                    Rail();
                    break;
                case EPlacementCameraMode.Orbit:
                    Orbit();
                    break;
                default:
                    // An enum value outside the three modes throws here every frame rather than
                    // leaving the camera untouched.
                    throw new ArgumentOutOfRangeException();
            }

            previousMode = CurrentMode;
        }

        /// <summary>
        /// Move along the rail
        /// </summary>
        public void MoveRight()
        {
            // Moving right lowers currentPosition; at railMoveSpeed 0.5 and 60 frames per second
            // each call subtracts about 0.0083.
            currentPosition -= Time.deltaTime * railMoveSpeed;
            Moved();
        }

        public void MoveLeft()
        {
            currentPosition += Time.deltaTime * railMoveSpeed;
            Moved();
        }

        /// <summary>
        /// Checks if the offset is bigger then the distance between the sides, and switches to another side
        /// </summary>
        private void Moved()
        {
            if (currentPosition < 0.0f)
            {
                if (_currentSide != ERailSide.Foward)
                {
                    _currentSide--;
                }
                else
                {
                    _currentSide = ERailSide.Right;
                }

                // The overshoot is dropped rather than carried over: going below 0 lands exactly
                // at the far end (1) of the previous side.
                currentPosition = 1.0f;
            }
            else if (currentPosition > 1.0f)
            {
                if (_currentSide != ERailSide.Right)
                {
                    _currentSide++;
                }
                else
                {
                    _currentSide = ERailSide.Foward;
                }

                currentPosition = 0.0f;
            }
        }

        /// <summary>
        /// Update the state of the camera
        /// </summary>
        /// <param name="mode"></param>
        public void ChangeState(EPlacementCameraMode mode)
        {
            CurrentMode = mode;
        }

        /// <summary>
        /// View from the top
        /// </summary>
        private void TopDown()
        {
            transform.position = topDownPosition;
            transform.rotation = Quaternion.Euler(topDownRotation);
        }

        /// <summary>
        /// Move across a square made of rail transforms that can be set through the editor ,that face inward
        /// </summary>
        private void Rail()
        {
            if (previousMode != CurrentMode)
            {
                // Entering Rail mode always starts at the middle of the current side.
                currentPosition = 0.5f;
            }
            
            var pos = transform.position;
            pos.y = railHeight;
            switch (_currentSide)
            {
                case ERailSide.Foward:
                    transform.rotation = zForward.rotation;
                    pos.x = Mathf.Lerp(xLeft.position.x, xRight.position.x, currentPosition);
                    // Foward and Back both take their z offset from xLeft, so xLeft's z marks the
                    // square's z centre line.
                    pos.z = xLeft.position.z - railDistance;
                    break;
                case ERailSide.Back:
                    transform.rotation = zBackward.rotation;
                    pos.x = Mathf.Lerp(xRight.position.x, xLeft.position.x, currentPosition);
                    pos.z = xLeft.position.z + railDistance;
                    break;
                case ERailSide.Left:
                    // The Left side uses xRight's rotation and the Right side uses xLeft's, so
                    // each looks along the inward-facing transform on the opposite side.
                    transform.rotation = xRight.rotation;
                    pos.z = Mathf.Lerp(zForward.position.z, zBackward.position.z, currentPosition);
                    pos.x = zForward.position.x - railDistance;
                    break;
                case ERailSide.Right:
                    transform.rotation = xLeft.rotation;
                    pos.z = Mathf.Lerp(zBackward.position.z, zForward.position.z, currentPosition);
                    pos.x = zForward.position.x + railDistance;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            transform.position = pos;
            // The tilt is applied after the side rotation, about the camera's own x axis, so
            // railAngle pitches the camera down on every side.
            transform.Rotate(Vector3.right, railAngle, Space.Self);
        }
        
        private IEnumerator MoveToSide()
        {
           yield break;
        }

        private void Orbit()
        {
        }
    }
}
