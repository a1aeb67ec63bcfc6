// Stand-in for Unity's Camera, Canvas, Animator, AudioSource and RectTransformUtility (engine not rebuilt):
// no rendering, animation or sound; only the members the game calls.
namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
    }

    public partial class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public float scaleFactor = 1f;
    }

    public partial class AnimationClip : Object
    {
        /// <summary>Seconds (a blank clip lasts one second).</summary>
        public float length = 1f;
    }

    public partial struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public partial class Animator : Behaviour
    {
        /// <summary>No animations run: one blank clip plays on every layer.</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new[] { new AnimatorClipInfo { clip = new AnimationClip() } };
        }
    }

    /// <summary>Plays nothing; isPlaying stays true while a looping or not-yet-finished clip would play.</summary>
    public partial class AudioSource : Behaviour
    {
        float m_EndTime = -1f;
        public AudioClip clip { get; set; }
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get { return m_EndTime >= 0f && (loop || Time.time < m_EndTime); } }

        public void Play()
        {
            if (clip == null) return;
            m_EndTime = Time.time + clip.length;
        }
        public void Stop() { m_EndTime = -1f; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public static partial class RectTransformUtility
    {
        /// <summary>Screen points are taken in the same space as world positions (no camera): local = screen - rect's position.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
