/*
 * Sets its GameObject's height onto the nearest collider tagged walkableTag below it, optionally
 * tilting it to the surface normal. Alignment runs at Start and then, unless alignOnce is set,
 * from Update whenever the object has moved since the last alignment. With dropFrames on, these
 * updates are limited to once every 0.8 to 1.2 seconds, a window chosen at random each time.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
    public class PedestrianGroundAligner : MonoBehaviour
    {
        public float yShift = 0f;
        public bool rotate = false;
		public bool dropFrames = true;
        public bool alignOnce = false;
        public string walkableTag = "Walkable";

        private Vector3 lastPosition;
        private float dropFramesCounter;
        private float dropFramesLimit;

        public void AlignToGround()
        {
            // The ray starts 2 units above and reaches 10 units, so ground from 2 units above to 8
            // units below the object is found.
            Ray ray = new Ray(transform.position + Vector3.up * 2f, -Vector3.up);
            RaycastHit rayCastHit = new RaycastHit ();
            float dist = Mathf.Infinity;
            RaycastHit[] hits = Physics.RaycastAll(ray, 10f);
			for (int i = 0; i < hits.Length; i++) 
            {
                if (hits[i].distance < dist && hits[i].collider.tag == walkableTag)
                {
                    rayCastHit = hits [i];
                    dist = hits [i].distance;
                }
            }
            
			// Without a walkable hit, position, rotation and lastPosition stay unchanged.
			if (dist != Mathf.Infinity) 
            {
				if (rotate) 
                {
					transform.rotation = Quaternion.FromToRotation (Vector3.up, rayCastHit.normal);
				}
				Vector3 pos = transform.position;
				pos.y = rayCastHit.point.y + yShift;
				transform.position = pos;
				lastPosition = transform.position;
			}
        }

		public void ForceAlign()
		{
			if (dropFrames)
			{
				// Filling the counter to the limit makes the next Update align, as long as the
				// position differs from lastPosition.
				dropFramesCounter = dropFramesLimit;
			}
		}
		
		void Start()
        {
            AlignToGround();
            ResetDropFramesLimit();
        }
		
		void Update()
        {
            if (alignOnce)
                return;
            
            bool align = true;
			if (dropFrames)
			{
				align = false;
				dropFramesCounter += Time.deltaTime;
				if (dropFramesCounter >= dropFramesLimit)
				{
					dropFramesCounter = 0f;
					align = true;
					ResetDropFramesLimit();
				}
			}
			if (align)
			{
				if (transform.position != lastPosition)
				{
					AlignToGround();
				}
			}
		}

        void ResetDropFramesLimit()
        {
            dropFramesLimit = UnityEngine.Random.Range(0.8f, 1.2f);
        }
    }
}
