using UnityEngine;

namespace Player
{
    public partial class Touchscreen
    {
        private const int DragSteps = 6;

        /// <summary>
        /// A finger pressed on one object, moved over to another and lifted, as the mouse button and
        /// position the game reads: a first short move, then steps of a frame each.
        /// </summary>
        public static void Drag(GameObject from, GameObject to)
        {
            Vector3 start = ScreenPoint(from), end = ScreenPoint(to);
            Input.mousePosition = start;
            Input.SetKey(KeyCode.Mouse0, true);
            Engine.Frames(2);
            Input.mousePosition = start + (end - start).normalized * 10f;
            Engine.Step();
            for (int i = 1; i <= DragSteps; i++)
            {
                Input.mousePosition = Vector3.Lerp(start, end, i / (float)DragSteps);
                Engine.Step();
            }
            Input.SetKey(KeyCode.Mouse0, false);
            Engine.Frames(2);
        }

        /// <summary>Where an object is on the screen: a UI rect's centre, or a scene object as the main camera sees it.</summary>
        private static Vector3 ScreenPoint(GameObject go)
        {
            if (go.transform is RectTransform rect && go.GetComponentInParent<Canvas>() != null)
            {
                var corners = new Vector3[4];
                rect.GetWorldCorners(corners);
                return (corners[0] + corners[2]) / 2f;
            }
            Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
            return new Vector3(p.x, p.y, 0f);
        }
    }
}
