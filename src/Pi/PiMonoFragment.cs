using UnityEngine;

namespace Pi
{
    /// <summary>
    /// A part of an activity's screen, attached and detached by the activity.
    /// </summary>
    public class PiMonoFragment : MonoBehaviour
    {
        public GameObject MainObject;
        public PiActivity Activity { get; internal set; }

        public virtual void OnAttach() { }
        public virtual void OnDetach() { }
        public virtual void OnBackButton() { }
    }
}
