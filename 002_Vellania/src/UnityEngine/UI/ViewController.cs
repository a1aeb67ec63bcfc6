namespace UnityEngine.UI
{
    /// <summary>
    /// Owns one view; subclasses name it by overriding view.
    /// </summary>
    public class ViewController : MonoBehaviour
    {
        public virtual UIView view
        {
            get { return GetComponent<UIView>(); }
        }

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
