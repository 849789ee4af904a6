/*
 * Keeps cursor visibility and lock state in static properties that any code can set. One
 * persistent component carries out the AutoHide type: it hides the cursor after three seconds
 * without mouse movement and shows it again when the mouse moves.
 */
using UnityEngine;

namespace Game.Core {
	
	public class CursorController : MonoBehaviour {
		
		#region cursor type input
		
		static CursorType cursorType = CursorType.Visible; 
		
		public static CursorType Type { 
			get { 
				return cursorType; 
			} 
			set { 
				cursorType = value; 
				if (cursorType == CursorType.Hidden || cursorType == CursorType.AutoHide) {
					Cursor.visible = false;
					// Tells Update to take the current mouse position as the new baseline, so the
					// cursor stays hidden until the mouse actually moves.
					resetLastMousePosition = true;
					return;
				}
				if (cursorType == CursorType.Visible) {
					Cursor.visible = true;
					return;
				}
			} 
		}
		
		#endregion

		#region cursor locked input
		
		static bool locked = false;
		
		public static bool Locked {
			get { 
				return locked; 
			} 
			set { 
				// Only a change has any effect. Locking hides the cursor and unlocking shows it,
				// whatever Type is set to.
				if (locked != value) {
					locked = value;
					if (locked == true) {
						Cursor.lockState = CursorLockMode.Locked;
						Cursor.visible = false;
					} else {
						Cursor.lockState = CursorLockMode.None;
						Cursor.visible = true;
					}
				}
			}
		}
		
		#endregion
		
		
		#region auto hide

		static bool resetLastMousePosition = false;
		Vector3 lastMousePosition;
		float deactivateCounter;
		float deactivateDelay;
		
		#endregion
		
		#region init
		
		void Awake () {
			DontDestroyOnLoad (gameObject);
		}
		
		void Start () {
			deactivateCounter = 0;
			deactivateDelay = 3;		
			lastMousePosition = Input.mousePosition;
		}
		
		#endregion
		
		#region update
		
		void Update () {
			if (Type == CursorType.AutoHide) {
				if (resetLastMousePosition) {
					resetLastMousePosition = false;
					lastMousePosition = Input.mousePosition;
				}
				deactivateCounter += Time.deltaTime;
				// This check runs before the movement check, so a move in the same frame that the
				// delay expires still leaves the cursor visible.
				if (deactivateCounter >= deactivateDelay) {
					Cursor.visible = false;
					deactivateCounter = 0;
				}
				Vector3 newMousePosition = Input.mousePosition;
				if (newMousePosition != lastMousePosition) {
					lastMousePosition = newMousePosition;
					Cursor.visible = true;
					deactivateCounter = 0;
				}
			}
		}
		
		#endregion
		
	}
	
}
