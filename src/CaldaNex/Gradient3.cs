using UnityEngine;

namespace CaldaNex
{
    /// <summary>
    /// Colours its graphic with a gradient. A new Gradient shows once MaterialChanged is called.
    /// </summary>
    public class Gradient3 : MonoBehaviour
    {
        public GradientKey Gradient;

        public GradientKey Shown { get; private set; }

        public void MaterialChanged()
        {
            Shown = Gradient;
        }
    }
}
