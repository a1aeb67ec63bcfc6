// Stand-in for the iOS native plugin's image-picker result (plugin not in the repo): only the members the game calls.
// The game ships for Android, where nothing makes one.
namespace Extension
{
    public partial class IOSImagePickResult
    {
        public bool IsSucceeded { get; set; }
        public UnityEngine.Texture2D Image { get; set; }
        public byte[] ImageData { get; set; }
    }
}
