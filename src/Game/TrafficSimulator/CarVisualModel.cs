/*
 * Controls how a car looks. It switches the exterior visuals against the CarInterior view and
 * recolours the body. ShowInterior and HideInterior swap which of the two is active, reset the
 * interior look, and, for a player car using mouse look, lock and hide the cursor or release it.
 * Update watches bodyColor and writes it to the body material slots only when it changes.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class CarVisualModel : MonoBehaviour
	{
		public Renderer bodyRenderer;
		public int materialIndex;
		public Color bodyColor = Color.white;
		/// <summary>
		/// The last colour written or read from the material. Comparing against it lets Update
		/// recolour only on a change.
		/// </summary>
		private Color lastBodyColor = Color.white;

        public Renderer bodyRenderer2;
        public int materialIndex2;
        public CarInterior carInterior;

		/// <summary>
		/// Null entries are skipped by SetVisualsActive.
		/// </summary>
		public GameObject[] visuals;

		public void Show ()
		{
			this.SetVisualsActive (true);
		}

		public void Hide ()
		{
			this.SetVisualsActive (false);
		}

		public void ForceApplyColor ()
		{
			this.ApplyBodyColor ();
		}

		/// <summary>
		/// Shows the interior and hides the exterior visuals. The cursor lock applies only when
		/// this object carries a PlayerCar and MouseLook is on.
		/// </summary>
		public void ShowInterior ()
		{
            if (this.carInterior != null) {
                this.carInterior.gameObject.SetActive(true);
                this.carInterior.ResetView();
            }

			if (GetComponent<PlayerCar>() != null && CarInterior.MouseLook) {
				Game.Core.CursorController.Locked = true;
				Game.Core.CursorController.Type = Game.Core.CursorType.Hidden;
			}

			Hide ();
		}

		/// <summary>
		/// The mirror of ShowInterior. It restores the exterior and returns the cursor to
		/// auto-hide.
		/// </summary>
		public void HideInterior ()
		{
            if (this.carInterior != null) {
                this.carInterior.gameObject.SetActive(false);
                this.carInterior.ResetView();
            }
            
            if (GetComponent<PlayerCar>() != null && CarInterior.MouseLook) {
				Game.Core.CursorController.Locked = false;
				Game.Core.CursorController.Type = Game.Core.CursorType.AutoHide;
			}

			Show ();
		}

		private void SetVisualsActive (bool active)
		{
			if (visuals != null) {
				for (int i = 0; i < visuals.Length; i++) {
					if (visuals[i] != null) {
						visuals [i].SetActive (active);
					}
				}
			}
		}
		
		// Use this for initialization
		private void Awake ()
		{
			// The interior starts inactive, so the exterior view is the default.
			if (this.carInterior != null) {
				this.carInterior.gameObject.SetActive (false);
			}

			if (this.bodyRenderer != null) {
				// Seeding from the material's current colour means Update recolours only if
				// bodyColor differs from what the renderer already shows.
				this.lastBodyColor = this.bodyRenderer.materials[materialIndex].color;
			}
		}
		
		// Update is called once per frame
		private void Update ()
		{
			// Because a change to bodyColor made from any source is applied on the next frame,
			// ForceApplyColor is needed only to write immediately.
			if (lastBodyColor != this.bodyColor) {
				lastBodyColor = bodyColor;
				ApplyBodyColor ();
			}
		}

		private void ApplyBodyColor ()
		{
			if (this.bodyRenderer != null) {
				// Renderer.materials returns this renderer's own material instances, so the colour
				// affects only this car. The same colour is applied to the second renderer's slot.
				this.bodyRenderer.materials [materialIndex].color = this.bodyColor;
			}
            if (this.bodyRenderer2 != null) {
                this.bodyRenderer2.materials[materialIndex2].color = this.bodyColor;
            }
		}
	}
}
