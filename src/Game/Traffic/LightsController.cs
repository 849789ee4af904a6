/*
 * Describes a set of traffic lights as plain serializable data. It holds an id that stays -1 until
 * Model.AddLightsController assigns one, a user label, a position, and an ordered list of frames.
 * Each frame carries a Delay starting at 10 and a Code string starting empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Traffic {
    // controls traffic lights
    [Serializable]
    public class LightsController {
        // identification
        protected int id;
        protected string userLabel;

        protected Vector3 position;
        protected List<LightsFrame> frames;

        public LightsController() {
            position = Vector3.zero;
            id = -1;
            userLabel = string.Empty;

            // Both constructors start with an empty frame list, so Frames is non-null unless it is
            // set to null.
            frames = new List<LightsFrame>();
        }

        public LightsController(Vector3 position) {
            this.position = position;
            id = -1;
            userLabel = string.Empty;

            frames = new List<LightsFrame>();
        }

        public int Id {
            get {
                return id;
            }
            set {
                id = value;
            }
        }

        public string UserLabel {
            get {
                return userLabel;
            }
            set {
                userLabel = value;
            }
        }

        public Vector3 Position {
            get { return position; }
            set { position = value; }
        }

        public List<LightsFrame> Frames {
            get { return frames; }
            set { frames = value; }
        }
    }
}
