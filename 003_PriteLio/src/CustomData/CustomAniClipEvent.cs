using UnityEngine;

namespace CustomData
{
    /// <summary>
    /// Describes one animation event by the clip name, the fire time, and the function and data
    /// strings it carries.
    /// </summary>
    public class CustomAniClipEvent
    {
        /// <summary>
        /// Name of the clip
        /// </summary>
        public string ClipName { get; set; }

        /// <summary>
        /// Time which the event will be fired
        /// </summary>
        public float EventTime { get; set; }

        public string FunctionName { get; set; }

        public string Data { get; set; }

        /// <summary>
        /// Optional prebuilt UnityEngine event. The shown code does not keep it in sync with the
        /// fields above.
        /// </summary>
        public AnimationEvent AnimationEvent { get; set; }
    }
}
