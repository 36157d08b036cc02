// Stand-in for UnityEngine's SendMessageUpwards: a message to an object and each of its parents.
namespace UnityEngine
{
    public sealed partial class GameObject
    {
        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            SendMessageUpwards(methodName, null, options);
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (Component c in t.gameObject.ComponentList.ToArray())
                {
                    // This stub calls every MonoBehaviour not yet destroyed, even on an inactive
                    // object, whereas Unity sends no message to inactive objects.
                    if (c is MonoBehaviour mb && !mb._destroyed) received |= Engine.InvokeMessage(mb, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public partial class Component
    {
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObject.SendMessageUpwards(methodName, value, options);
        }
    }
}
