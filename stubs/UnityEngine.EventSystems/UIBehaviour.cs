// Stand-in for Unity's UIBehaviour (engine not rebuilt): the base of the UI components, with the messages its subclasses override.
namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        /// <summary>True while the component is enabled and its object active in the hierarchy.</summary>
        public virtual bool IsActive() { return isActiveAndEnabled; }

        // No layout engine: nothing sends these two; they are here for the subclasses that override them.
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnDidApplyAnimationProperties() { }
    }
}
