/*
 * Holds a mission location as serializable data: a position, an integer layer starting at 0, a
 * description starting empty, and an id that stays -1 until Model.AddMissionPoint assigns one.
 */
using System;
using UnityEngine;

namespace Game.Traffic {
    [Serializable]
    public class MissionPoint {
        protected int id;

        protected Vector3 position;

        protected int layer;

        protected string description;

        public MissionPoint() {
            position = Vector3.zero;
            id = -1;
            layer = 0;

            description = string.Empty;
        }

        public MissionPoint(Vector3 position) {
            this.position = position;
            id = -1;
            layer = 0;

            description = string.Empty;
        }

        public int Id {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Unlike Node.Position, setting this notifies nothing else.
        /// </summary>
        public virtual Vector3 Position { 
            get { return position; }
            set { position = value; }
        }

        public virtual int Layer {
            get { return layer; }
            set { layer = value; }
        }

        public virtual string Description {
            get { return description; }
            set { description = value; }
        }
    }
}
