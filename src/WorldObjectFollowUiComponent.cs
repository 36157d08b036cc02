/*
 * Keeps a transform in a separately loaded scene horizontally aligned with this UI element. Each
 * frame, and once at injection, it finds the first loaded scene whose lower-cased name contains
 * sceneName, looks up the target object and the camera by name, and then moves the target so its
 * screen x matches this RectTransform's x. The target's starting world position is remembered and
 * put back in OnDestroy.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using CaldaNex;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class WorldObjectFollowUiComponent : MonoBehaviour
{
    [SerializeField]
    private string sceneName = "hangar";
    [SerializeField]
    private string targetName = "HangarCellPosition";
    [SerializeField]
    private string cameraName = "Camera";

    public Transform target;
    public RectTransform rTransform => transform as RectTransform;

    /// <summary>
    /// Captured only the first time a target is found, so later lookups keep the original position
    /// for OnDestroy.
    /// </summary>
    public Vector3? _defaultPosition;
    public Camera _camera;
    private Scene? targetScene;

    [Inject]
    public void Construct()
    {
        if(!GetScene())
        {
            return;
        }

        if(!GetSceneObjects())
        {
            return;
        }

        SetPosition();
    }

    void Update()
    {
        if(!GetScene())
        {
            return;
        }

        if(!GetSceneObjects())
        {
            return;
        }

        SetPosition();
    }

    private void OnDestroy()
    {
        if(_defaultPosition != null && target)
        {
            target.position = _defaultPosition.Value;
        }

        _defaultPosition = null;
    }

    private void SetPosition()
    {
        if(!_camera || !target)
        {
            return;
        }

        var position = _camera.WorldToScreenPoint(target.position);
        // Only x is replaced; the screen y and depth from the target's projection are kept, so
        // ScreenToWorldPoint returns a point at the same distance from the camera.
        position.x = rTransform.position.x;
        target.position = _camera.ScreenToWorldPoint(position);
        target.localPosition = new Vector3(target.position.x, target.position.y, 0);
    }

    private bool GetSceneObjects()
    {
        if (targetScene == null)
        {
            return false;
        }

        if (!targetScene.Value.isLoaded)
        {
            return false;
        }
        

        if (!target || !_camera)
        {
            if (!target)
            {
                target = targetScene.Value.GetRootGameObjects().FirstOrDefault()?.transform.FindOffspring(targetName).transform;
                if (_defaultPosition == null)
                {
                    _defaultPosition = target.position;
                }
            }
            if (!_camera)
            {
                // GameObject.Find searches active objects in all loaded scenes, not just
                // targetScene.
                _camera = GameObject.Find(cameraName).GetComponent<Camera>();
            }
        }

        if (target && _camera)
        {

            return true;
        }

        return false;
    }

    private bool GetScene()
    {
        // A negative buildIndex, as an invalid Scene reports, triggers a new search.
        if(targetScene == null || targetScene.Value.buildIndex < 0)
        {
            targetScene = null;
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                // Matching is a lower-case substring test, so sceneName must be lower case; with
                // "hangar", a scene named "Hangar" matches.
                if (scene.name.ToLower().Contains(sceneName))
                {
                    targetScene = scene;
                    return true;
                }
            }
        }

        if(targetScene == null)
        {
            return false;
        }

        return true;
    }
}
