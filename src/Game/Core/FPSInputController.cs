using UnityEngine;

namespace Game.Core
{
    /// <summary>
    /// Turns axis or WASD input into a move direction for the CharacterMotor on the same object.
    /// </summary>
    public class FPSInputController : MonoBehaviour
    {
        private CharacterMotor motor;

        // Use this for initialization
        void Awake()
        {
            motor = GetComponent<CharacterMotor>();
        }

        public string horizontalAxis = "Horizontal";
        public string verticalAxis = "Vertical";

        // Update is called once per frame
        void Update()
        {
            // Get the input vector from kayboard or analog stick
            Vector3 directionVector = new Vector3(Input.GetAxis(horizontalAxis), 0, Input.GetAxis(verticalAxis));

            // Keys are read only when both axes are exactly zero; W beats S and A beats D.
            if (directionVector.x == 0 && directionVector.z == 0)
            {
                if (Input.GetKey(KeyCode.W))
                {
                    directionVector.z = 1;
                } else if (Input.GetKey(KeyCode.S))
                {
                    directionVector.z = -1;
                }

                if (Input.GetKey(KeyCode.A))
                {
                    directionVector.x = -1;
                }
                else if (Input.GetKey(KeyCode.D))
                {
                    directionVector.x = 1;
                }
            }

            if (directionVector != Vector3.zero)
            {
                // Get the length of the directon vector and then normalize it

                // Dividing by the length is cheaper than normalizing when we already have the length anyway

                float directionLength = directionVector.magnitude;
                // Diagonal keys give length √2, so the unit direction is taken first; after the
                // clamp, its length is 1.
                directionVector = directionVector / directionLength;

                // Make sure the length is no bigger than 1
                directionLength = Mathf.Min(1, directionLength);

                // Make the input vector more sensitive towards the extremes and less sensitive in the middle
                // This makes it easier to control slow speeds when using analog sticks
                directionLength = directionLength * directionLength;

                // Multiply the normalized direction vector by the modified length
                directionVector = directionVector * directionLength;
            }

            // Apply the direction to the CharacterMotor
            motor.inputMoveDirection = transform.rotation * directionVector;
            // Needs a "Jump" button in the input settings.
            motor.inputJump = Input.GetButton("Jump");
        }
    }
}
