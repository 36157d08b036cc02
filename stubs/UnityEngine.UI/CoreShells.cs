// Stand-in declarations of UnityEngine.Sprite, Material and Camera as the UI stand-in names them; their members belong to the core stand-in.
namespace UnityEngine
{
    public sealed partial class Sprite : Object
    {
    }

    public partial class Material : Object
    {
    }

    public sealed partial class Camera : Behaviour
    {
    }
}
