using System;

namespace Game.Traffic {
    // traffic light state frame
    [Serializable]
    public class LightsFrame {
        /// <summary>
        /// Delay is in seconds.
        /// </summary>
        public LightsFrame() {
            // default its 10 seconds
            Delay = 10.0f;
            Code = string.Empty;
        }

        public float Delay { get; set; }
        public string Code { get; set; }
    }
}
