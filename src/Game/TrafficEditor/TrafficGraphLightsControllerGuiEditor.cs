/*
 * Shows a window for editing one traffic lights controller: its user label and its list of frames,
 * each frame having a delay and a code string. SetLightsController takes two objects: a
 * Game.Traffic controller whose UserLabel and Frames are edited directly, and a
 * Game.TrafficSimulator controller whose Running flag switches the window between the frame editor
 * and a Stop button. currentFrameIndex and currentFrame together mark the frame being edited, with
 * -1 meaning none. Prev and Next wrap around at both ends.
 */
using System;
using System.Linq;
using UnityEngine;
using Game.Traffic;
using Game.Console;
using Game.TrafficSimulator;

namespace Game.TrafficEditor
{
    /*
     * This component handles GUI editing acces for lights controller
     */
    public class TrafficGraphLightsControllerGuiEditor : MonoBehaviour
    {
        /* HANDLING */

        private Game.Traffic.LightsController sourceLightsController;
        /// <summary>
        /// Runtime controller; only its Running flag and its Start and Stop calls are used here.
        /// </summary>
        private Game.TrafficSimulator.LightsController lightsController;
        private LightsFrame currentFrame;
        /// <summary>
        /// -1 while there is no frame to edit; otherwise currentFrame is Frames[currentFrameIndex].
        /// </summary>
        private int currentFrameIndex = -1;
        
        private bool editWindowActive = false;
        private Rect editWindowRect;

        public void SetLightsController(Game.Traffic.LightsController sourceLightsController, Game.TrafficSimulator.LightsController lightsController)
        {
            ResetLightsController();

            this.sourceLightsController = sourceLightsController;
            this.lightsController = lightsController;
            // With no frames the index stays at -1 from ResetLightsController, which hides the
            // frame controls until Add is pressed.
            if (sourceLightsController.Frames.Count > 0) {
                currentFrameIndex = 0;
                currentFrame = sourceLightsController.Frames[0];
            }
            editWindowActive = true;
        }

        public void ResetLightsController()
        {
            editWindowActive = false;

            sourceLightsController = null;
            lightsController = null;
            currentFrameIndex = -1;
            currentFrame = null;
        }

        private void OnGUI()
        {
            if (Game.Console.Console.visible) {
                return;
            }

            if (editWindowActive) {
                editWindowRect = new Rect(Screen.width - 310, 10, 300, 600);
                GUI.Window(400, editWindowRect, EditWindowHandler, "Lights Controller (" + sourceLightsController.Id + ")");
            }
        }

        private void EditWindowHandler(int windowId)
        {
            GUIStyle smallLabelStyle = GUI.skin.GetStyle("Label");
            smallLabelStyle.alignment = TextAnchor.LowerLeft;
            smallLabelStyle.normal.textColor = Color.white;

            GUI.Label(new Rect(20, 35, editWindowRect.width - 40, 30), "User Label:", smallLabelStyle);
            sourceLightsController.UserLabel = GUI.TextField(new Rect(20, 70, editWindowRect.width - 40, 30), sourceLightsController.UserLabel);

            // While the controller runs, frames cannot be edited; only the label and the Stop
            // button are usable.
            if (lightsController.Running) {
                smallLabelStyle.alignment = TextAnchor.MiddleCenter;
                GUI.Label(new Rect(20, 300, editWindowRect.width - 40, 30), "Controller is Running", smallLabelStyle);
                if (GUI.Button(new Rect(105, 335, 90, 30), "Stop")) {
                    StopController();
                }
            }
            else {
                smallLabelStyle.alignment = TextAnchor.LowerLeft;
                // Shown one-based: index 0 of 3 frames reads "Frame: 1 / 3", and an empty list
                // reads "0 / 0".
                GUI.Label(new Rect(20, 135, editWindowRect.width - 40, 30), "Frame: " + (currentFrameIndex + 1) + " / " + sourceLightsController.Frames.Count, smallLabelStyle);
                if (GUI.Button(new Rect(editWindowRect.width - 90, 130, 70, 30), "Add")) {
                    AddNewFrame();
                }
                if (currentFrameIndex != -1) {
                    if (GUI.Button(new Rect(20, 170, 60, 30), "Prev")) {
                        PrevFrame();
                    }
                    if (GUI.Button(new Rect(90, 170, 60, 30), "Next")) {
                        NextFrame();
                    }
                    if (GUI.Button(new Rect(editWindowRect.width - 90, 170, 70, 30), "Remove")) {
                        RemoveCurrentFrame();
                    }

                    // Frame delay
                    GUI.Label(new Rect(20, 215, editWindowRect.width - 40, 30), "Frame Delay in Seconds:", smallLabelStyle);
                    float frameDelay;
                    // The field is rebuilt from Delay on every pass and only parsable text is
                    // stored, so an entry that does not parse, such as an empty field, shows the
                    // old delay again on the next pass.
                    if (float.TryParse(GUI.TextField(new Rect(20, 250, editWindowRect.width - 40, 30), currentFrame.Delay.ToString()), out frameDelay))
                        currentFrame.Delay = frameDelay;

                    // Frame code
                    GUI.Label(new Rect(20, 280, editWindowRect.width - 40, 30), "Frame Code:", smallLabelStyle);
                    // Stored codes separate statements with ';' and are edited one statement per
                    // line, so "a;b" appears as two lines. The edited text is converted back and
                    // written to the frame on every pass.
                    string frameCode = FrameCodeToString(currentFrame.Code);
                    frameCode = GUI.TextArea(new Rect(20, 315, editWindowRect.width - 40, 220), frameCode);
                    currentFrame.Code = StringToFrameCode(frameCode);
                }

                // Start button
                if (GUI.Button(new Rect(editWindowRect.width - 110, 550, 90, 30), "Start")) {
                    StartController();
                }
            }
        }

        private string FrameCodeToString(string frameCode)
        {
            return frameCode.Replace(';', '\n');
        }

        private string StringToFrameCode(string editString)
        {
            // Windows line breaks are replaced first so that "\r\n" becomes one ';' rather than
            // two.
            string returnString = editString.Replace("\r\n", ";");
            returnString = returnString.Replace("\n", ";");
            returnString = returnString.Replace("\r", ";");            
            return returnString;
        }

        private void StartController()
        {
            lightsController.StartController();
        }

        private void StopController()
        {
            lightsController.StopController();
        }

        private void AddNewFrame()
        {
            // The new frame is appended and selected, so pressing Add on an empty list moves the
            // index from -1 to 0.
            LightsFrame newFrame = new LightsFrame();
            sourceLightsController.Frames.Add(newFrame);

            currentFrame = sourceLightsController.Frames[sourceLightsController.Frames.Count - 1];
            currentFrameIndex = sourceLightsController.Frames.Count - 1;
        }

        private void PrevFrame()
        {
            // Wraps around: with 3 frames, Prev from index 0 selects index 2.
            currentFrameIndex--;
            if (currentFrameIndex < 0)
                currentFrameIndex = sourceLightsController.Frames.Count - 1;
            currentFrame = sourceLightsController.Frames[currentFrameIndex];
        }

        private void NextFrame()
        {
            currentFrameIndex++;
            // Wraps around: with 3 frames, Next from index 2 selects index 0.
            if (currentFrameIndex == sourceLightsController.Frames.Count)
                currentFrameIndex = 0;
            currentFrame = sourceLightsController.Frames[currentFrameIndex];
        }

        private void RemoveCurrentFrame()
        {
            // Selects the frame before the removed one, or the new first frame when index 0 was
            // removed; removing index 0 of 3 leaves index 0, which is now the old second frame.
            sourceLightsController.Frames.RemoveAt(currentFrameIndex);
            if (sourceLightsController.Frames.Count == 0) {
                // With the list empty the frame controls are hidden, so currentFrame is not read
                // again until AddNewFrame or SetLightsController assigns it.
                currentFrameIndex = -1;
            }
            else {
                currentFrameIndex--;
                if (currentFrameIndex < 0)
                    currentFrameIndex = 0;
                currentFrame = sourceLightsController.Frames[currentFrameIndex];
            }
        }
    }    
}
