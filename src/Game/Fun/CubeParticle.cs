/*
 * Pools red physics cubes in a static stack. GetCube pops an inactive cube or builds a new one,
 * then schedules Die after Lifetime seconds. Die hands the cube to PutBackCube, which cancels
 * pending invokes, resets its transform and velocity, deactivates it and pushes it back. CubeSize
 * and CubeWeight are read only when a new cube is built, while Lifetime is read on every GetCube.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace Game.Fun
{
    /// <summary>
    /// An object that disappears after lifespan.
    /// </summary>
    public class CubeParticle : MonoBehaviour
    {
        public static float CubeSize = 0.5f;
        public static float CubeWeight = 0.1f;
        public static float Lifetime = 5f;

        /// <summary>
        /// Created lazily by GetCube or PutBackCube if it is still null.
        /// </summary>
        static private Stack<CubeParticle> pool;

        /// <summary>
        /// Empties the pool of reusable cubes
        /// </summary>
        public static void Reset()
        {
            // Replaces the stack with an empty one, so cubes pooled earlier are no longer handed
            // out.
            pool = new Stack<CubeParticle>();
        }

        static public CubeParticle GetCube()
        {
            if (pool == null)
            {
                pool = new Stack<CubeParticle>();
            }

            CubeParticle cube = null;

            if (pool.Count > 0)
            {
                cube = pool.Pop();
                // A pooled cube was deactivated when returned, so it is reactivated before its new
                // life starts.
                cube.gameObject.SetActive(true);
            }
            else
            {
                cube = BuildCube(CubeSize, CubeWeight);
            }

            cube.StartLife(Lifetime);
            return cube;
        }

        public static void PutBackCube(CubeParticle cube)
        {
            if (pool == null)
            {
                pool = new Stack<CubeParticle>();
            }

            // Cancelling here stops an earlier scheduled Die from returning the cube a second time
            // after it has been reused.
            cube.CancelInvoke();

            cube.transform.position = Vector3.zero;
            cube.transform.rotation = Quaternion.identity;
            
            // Clears leftover motion so a reused cube starts at rest.
            cube.GetComponent<Rigidbody>().velocity = Vector3.zero;

            cube.gameObject.SetActive(false);
            pool.Push(cube);
        }

        public static CubeParticle BuildCube(float size, float weight)
        {
            GameObject cubeObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
            cubeObject.transform.localScale = new Vector3(size, size, size);
            cubeObject.GetComponent<Renderer>().material.color = Color.red;
            cubeObject.GetComponent<Renderer>().shadowCastingMode = ShadowCastingMode.Off;
            cubeObject.GetComponent<Renderer>().receiveShadows = false;
            cubeObject.AddComponent<Rigidbody>();
            cubeObject.GetComponent<Rigidbody>().mass = weight;
            // The primitive already has a collider and renderer, so adding the component turns it
            // into a poolable particle.
            return cubeObject.AddComponent<CubeParticle>();
        }

        public void StartLife(float lifetime)
        {
            Invoke("Die", lifetime);
        }

        void Die()
        {
            PutBackCube(this);
        }
    }
}
