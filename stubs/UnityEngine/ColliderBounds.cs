// Stand-in for UnityEngine.Collider.bounds: the collider's box in world space.
namespace UnityEngine
{
    public partial class Collider
    {
        /// <summary>
        /// A unit box (a collider's default size) centred on the object, scaled as the object is.
        /// </summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }
}
