using UnityEngine;

namespace CaldaNex.Assets.Scripts.Data
{
    /// <summary>
    /// Shows a video clip on its object: Play shows the object with the clip at path, Hide hides it.
    /// </summary>
    public class FusionVideoPlayer : MonoBehaviour
    {
        public string CurrentPath { get; private set; }

        public void Play(string path)
        {
            CurrentPath = path;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            CurrentPath = null;
            gameObject.SetActive(false);
        }
    }
}
