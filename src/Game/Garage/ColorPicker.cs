/*
 * Runs a hue and saturation/brightness colour picker whose state lives in one HSBColor value.
 * Pointer-down and drag handlers read the mouse position inside one of two panels, clamp it and
 * write it through the Hue, Saturation or Brightness setters. Those setters move the matching
 * pointer and, for hue, repaint the square texture, so code that sets Color gets the same visual
 * result. Show and Hide slide the picker in or out with an easing that Update advances. Valid is
 * true only between Show and Hide, so a caller can tell when the picked colour may be read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Game.Utils;

namespace Game.Garage {
    public class ColorPicker:MonoBehaviour {
        public Canvas canvas;
        public Image hPanel;
        public Image sbPanel;
        public RectTransform hPointer;
        public RectTransform sbPointer;
        public Image[] colorPanels;
        private Texture2D hTexture;
        private Texture2D sbTexture;
        private HSBColor color;
        private Easing.Vector2Easing positionEasing;
        private int state;
        private bool valid;
        /// <summary>
        /// Set to false at the start of Hide, so it is already false during the slide-out
        /// animation.
        /// </summary>
        public bool Valid { get { return valid; } }
        /// <summary>
        /// Copies the colours into the swatch panels by index; entries beyond the eight panels, the
        /// list length or the panel array are skipped, and a null list changes nothing.
        /// </summary>
        public List<Color> ColorSet { 
            set { 
                for (int i= 0; i < 8; i++) {
                    if (value!=null && i < value.Count && colorPanels!=null && i < colorPanels.Length) {
                        colorPanels[i].color = value[i];
                    }
                }
            } }
        public Color Color {
            get {
                return color.ToColor();
            }
            set {
                // Goes through the three setters so that both pointers and the square texture
                // follow the new colour.
                HSBColor c = new HSBColor(value);
                Hue = c.h;
                Saturation = c.s;
                Brightness = c.b;
            }
        }
        public float Hue {
            get {
                return color.h;
            }
            set {
                color.h = value;
                // The square always shows the current hue, so it must be repainted whenever hue
                // changes.
                UpdateSBTexture();
                // Hue 0..1 maps to 0..199 pixels up the bar; for example 0.5 puts the pointer at
                // 99.5.
                hPointer.anchoredPosition = new Vector2(0f, value * 199f);
            }
        }
        public float Saturation {
            get {
                return color.s;
            }
            set {
                color.s = value;
                Vector2 pos = sbPointer.anchoredPosition;
                // Saturation 0..1 maps to 0..279 along x while y is kept; Brightness below does
                // the same for y over 0..199.
                pos.x = value * 279f;
                sbPointer.anchoredPosition = pos;
            }
        }
        public float Brightness {
            get {
                return color.b;
            }
            set {
                color.b = value;
                Vector2 pos = sbPointer.anchoredPosition;
                pos.y = value * 199f;
                sbPointer.anchoredPosition = pos;
            }
        }
        public void SBPointerDown(BaseEventData data) {
            SBpdatePos();
        }
        public void SBDrag(BaseEventData data) {
            SBpdatePos();
        }
        public void HPointerDown(BaseEventData data) {
            HUpdatePos();
        }
        public void HDrag(BaseEventData data) {
            HUpdatePos();
        }
        /// <summary>
        /// The picker rests at x 400 when hidden and x 0 when shown, with y kept at 60; the
        /// animated version slides between them over 0.7 seconds.
        /// </summary>
        public void Show(bool animated) {
            positionEasing = null;
            gameObject.SetActive(true);
            valid = true;
            state = 0;
            if (animated) {
                GetComponent<RectTransform>().anchoredPosition = new Vector2(400f, 60f);
                positionEasing = new Easing.Vector2Easing(GetComponent<RectTransform>().anchoredPosition, new Vector2(0f, 60f), 0.7f, Easing.EasingType.OutCubic);
            } else {
                GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 60f);
            }
        }
        public void Hide(bool animated) {
            positionEasing = null;
            valid = false;
            // State 1 tells Update to deactivate the object once the slide-out easing ends.
            state = 1;
            if (animated) {
                GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 60f);
                positionEasing = new Easing.Vector2Easing(GetComponent<RectTransform>().anchoredPosition, new Vector2(400f, 60f), 0.7f, Easing.EasingType.OutCubic);
            } else {
                GetComponent<RectTransform>().anchoredPosition = new Vector2(400f, 60f);
                gameObject.SetActive(false);
            }
        }
        public void ColorPanelSelected(int index) {
            Color = colorPanels[index].color;
        }
        /// <summary>
        /// The square sprite has no pixels until UpdateSBTexture runs, so it is filled here for the
        /// starting hue.
        /// </summary>
        private void Awake() {
            color = new HSBColor(0f, 0f, 0f);
            if (hTexture == null) {
                InitHTexture();
            }
            if (sbTexture == null) {
                InitSBTexture();
            }
            UpdateSBTexture();
        }
        private void Update() {
            if (positionEasing != null) {
                // While Update reports true the easing is still running; the first false ends it,
                // and a pending hide then deactivates the object.
                if (positionEasing.Update()) {
                    GetComponent<RectTransform>().anchoredPosition = positionEasing.Value;
                } else {
                    positionEasing = null;
                    if (state == 1) {
                        gameObject.SetActive(false);
                    }
                }
            }
        }
        private void HUpdatePos() {
            RectTransform rt = hPanel.GetComponent<RectTransform>();
            Vector2 localPos;
            // Reads the live mouse position instead of the event data, so both pointer-down and
            // drag use the same path.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, Input.mousePosition, canvas.worldCamera, out localPos);
            // Local y is offset by 199 and clamped to 0..199; for example local y -100 gives 99
            // and a hue of about 0.497.
            float pos = 199f + localPos.y;
            if (pos > 199f) { 
                pos = 199f;
            }
            if (pos < 0f) {
                pos = 0f;
            }
            Hue = pos / 199f;
        }
        private void SBpdatePos() {
            RectTransform rt = sbPanel.GetComponent<RectTransform>();
            Vector2 localPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, Input.mousePosition, canvas.worldCamera, out localPos);
            // Same offset and clamp as the hue bar, plus x clamped to 0..279; local (140, -50)
            // becomes (140, 149), giving saturation about 0.502 and brightness about 0.749.
            localPos.y += 199f;
            if (localPos.x > 279f) {
                localPos.x = 279f;
            }
            if (localPos.x < 0f) {
                localPos.x = 0f;
            }
            if (localPos.y > 199f) {
                localPos.y = 199f;
            }
            if (localPos.y < 0f) {
                localPos.y = 0f;
            }
            Saturation = localPos.x / 279f;
            Brightness = localPos.y / 199f;
        }
        /// <summary>
        /// Paints 280 by 200 texels, saturation rising along x and brightness up y, with hue fixed;
        /// that is 56,000 SetPixel calls, and Apply uploads them.
        /// </summary>
        private void UpdateSBTexture() {
            HSBColor hsbColor = new HSBColor(color.h, 0f, 0f);
            if (sbTexture==null) {
                InitSBTexture();
            }
            for (int x = 0; x < 280; x++) {
                for (int y = 0; y < 200; y++) {
                    float saturation = x / 279f;
                    float brightness = y / 199f;
                    hsbColor.s = saturation;
                    hsbColor.b = brightness;
                    sbTexture.SetPixel(x, y, hsbColor.ToColor());
                }
            }
            sbTexture.Apply();
        }
        private void InitHTexture() {
            hTexture = new Texture2D(30, 200, TextureFormat.RGBA32, false);
            // The sprite uses a bottom-left pivot and 100 pixels per unit, and wraps the texture,
            // so later pixel writes show up without a new sprite.
            Sprite sprite = Sprite.Create(hTexture, new Rect(0f, 0f, 30f, 200f), new Vector2(0f, 0f), 100.0f);
            hPanel.sprite = sprite;
            HSBColor hsbColor = new HSBColor(0f, 1f, 1f);
            for (int y = 0; y < 200; y++) {
                // Each of the 200 rows gets one hue at full saturation and brightness, stepping
                // from 0 at the bottom to 1 at the top.
                hsbColor.h = y / 199f;
                for (int x = 0; x < 30; x++) {
                    hTexture.SetPixel(x, y, hsbColor.ToColor());
                }
            }
            hTexture.Apply();
        }
        private void InitSBTexture() {
            // Only allocates the texture and its sprite; the pixels are painted by
            // UpdateSBTexture.
            sbTexture = new Texture2D(280, 200, TextureFormat.RGBA32, false);
            Sprite sprite = Sprite.Create(sbTexture, new Rect(0f, 0f, 280f, 200f), new Vector2(0f, 0f), 100.0f);
            sbPanel.sprite = sprite;
        }
    }
}
