/*
 * Logs a warning naming each Button under the pointer when a click or touch is released over this
 * canvas. Every frame it reads mouse input in the Editor and first-touch input on devices. A
 * release position is raycast through this object's GraphicRaycaster against this canvas's
 * graphics only, and each hit carrying a Button component is logged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace CaldaNex.UI
{
    [RequireComponent(typeof(GraphicRaycaster))]
    public class ForceButtonClickDetector : MonoBehaviour
    {
        private GraphicRaycaster _graphicRaycaster;
        private EventSystem _eventSystem;

        private Vector2 _initialPosition;

        private void Awake()
        {
            _graphicRaycaster = GetComponent<GraphicRaycaster>();
            // The EventSystem is taken once in Awake, so a different EventSystem made current
            // later is not seen.
            _eventSystem = EventSystem.current;
        }

        private void Update()
        {
            if (Application.isEditor)
            {
                HandleEditorInput();
            }
            else
            {
                HandleTouchInput();
            }
        }

        private void HandleEditorInput()
        {
            // Handle Mouse Input only in the Unity Editor
            if (!Input.GetMouseButtonDown(0) && Input.GetMouseButtonUp(0)) // Left Mouse Button Up
            {
                DetectClick(Input.mousePosition);
            }
        }

        private void HandleTouchInput()
        {
            // Handle touch inputs on mobile devices
            if (Input.touchCount > 0)
            {
                // Only the first touch is checked; other fingers are not read.
                Touch touch = Input.GetTouch(0);

                if (touch.phase == TouchPhase.Ended)
                {
                    DetectClick(touch.position);
                }
            }
        }

        private void DetectClick(Vector2 inputPosition)
        {
            PointerEventData pointerData = new PointerEventData(_eventSystem)
            {
                position = inputPosition
            };

            List<RaycastResult> results = new List<RaycastResult>();

            // The raycaster fills the list with every graphic under the position on this canvas,
            // not only the topmost one.
            _graphicRaycaster.Raycast(pointerData, results);

            foreach (RaycastResult result in results)
            {
                // Each hit is checked on its own, so nested or overlapping buttons are each
                // logged.
                if (result.gameObject.GetComponent<UnityEngine.UI.Button>() != null)
                {
                    Debug.LogWarning($"BUTTON CLICK: {result.gameObject.name}");
                }
            }
        }
    }
}
