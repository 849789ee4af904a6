/*
 * Records each child's position and rotation at Start as its rest pose, in parallel lists indexed
 * by child order. Reset makes every child Rigidbody kinematic with collisions off and sets
 * resetting. While resetting is true, Update lerps each bin back toward its recorded pose.
 * ActivatePhysics, invoked three seconds later, clears the flag and turns physics back on. Each
 * child must carry a Rigidbody.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Demonstration for trash simulation
    /// </summary>
    public class DemoTrash : MonoBehaviour
    {
        public List<GameObject> bins;
        public List<Vector3> positions;
        public List<Quaternion> rotations;
        /// <summary>
        /// True from Reset until ActivatePhysics runs. It gates both the pose lerp in Update and
        /// repeated Reset calls.
        /// </summary>
        private bool resetting;

        

        public void Reset()
        {
            // Ignoring Reset while one is pending keeps a single ActivatePhysics call scheduled.
            if (resetting)
            {
                return;
            }

            for (int i = 0; i < bins.Count; i++)
            {
                GameObject bin = bins[i];
                // Kinematic bodies with collision detection off can be moved by the lerp without
                // the physics engine pushing back.
                bin.GetComponent<Rigidbody>().isKinematic = true;
                bin.GetComponent<Rigidbody>().detectCollisions = false;
            }
            resetting = true;
            // Invoke looks the method up by its name string, so renaming ActivatePhysics requires
            // changing this string too.
            Invoke("ActivatePhysics", 3);
        }

        // Use this for initialization
        void Start()
        {
            // Start replaces any lists set in the Inspector with ones built from the children.
            bins = new List<GameObject>();
            positions = new List<Vector3>();
            rotations = new List<Quaternion>();
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject child = transform.GetChild(i).gameObject;
                bins.Add(child);
                positions.Add(child.transform.position);
                rotations.Add(child.transform.rotation);
            }
        }

        void ActivatePhysics()
        {
            resetting = false;
            for (int i = 0; i < bins.Count; i++)
            {
                GameObject bin = bins[i];
                bin.GetComponent<Rigidbody>().isKinematic = false;
                bin.GetComponent<Rigidbody>().detectCollisions = true;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (resetting)
            {
                for (int i = 0; i < bins.Count; i++)
                {
                    GameObject bin = bins[i];
                    Vector3 pos = positions[i];
                    Quaternion rot = rotations[i];

                    // Moves a fixed fraction of the remaining gap each frame, about 5% at 60 fps.
                    // After the 180 frames of three seconds only about 0.95^180, roughly 0.01% of
                    // the gap, is left.
                    bin.transform.position = Vector3.Lerp(bin.transform.position, pos, Time.deltaTime * 3f);
                    bin.transform.rotation = Quaternion.Lerp(bin.transform.rotation, rot, Time.deltaTime * 3f);
                }
            }
        }
    }
}
