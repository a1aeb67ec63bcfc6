// Stand-in for the Java side of the game's Android activity (com.unity3d.player.UnityPlayer.currentActivity and its
// TakePhoto plugin method): only the members the game calls. No photo is taken until a test or a run sets
// UnityPlayerActivity.photo: until then the picker answers nothing, as when the player cancels it.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.unity3d.player
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public partial class UnityPlayer
    {
        public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();
    }

    public partial class UnityPlayerActivity
    {
        /// <summary>
        /// The object the plugin answers (a fixed name: the game does not pass it).
        /// </summary>
        public const string CallbackObject = "TakePhotoManager";

        /// <summary>
        /// The image the player picks or shoots (JPEG/PNG bytes); null = the picker is cancelled.
        /// </summary>
        public static byte[] photo;

        /// <summary>
        /// Every call the game made: "TakePhoto OpenPhoto", "TakePhoto OpenCamera".
        /// </summary>
        public static readonly List<string> calls = new List<string>();

        public static void ResetStandIn()
        {
            photo = null;
            calls.Clear();
        }

        /// <summary>
        /// Saves the cropped photo in folder and answers its file name (relative to folder).
        /// </summary>
        public void TakePhoto(string type, string folder, int baseSize, int aspectX, int aspectY)
        {
            calls.Add("TakePhoto " + type);
            if (photo == null)
            {
                return;
            }
            string fileName = "photo.jpg";
            File.WriteAllBytes(Path.Combine(folder, fileName), photo);
            AndroidJavaObject.UnitySendMessage(CallbackObject, "TakePhotoMessgae", fileName);
        }
    }
}
