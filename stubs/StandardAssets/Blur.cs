// Stand-in for Unity's Standard Assets blur image effect (renderer not rebuilt): a component that can be switched on and off.
namespace UnityStandardAssets.ImageEffects
{
    public partial class Blur : UnityEngine.MonoBehaviour
    {
    }
}
