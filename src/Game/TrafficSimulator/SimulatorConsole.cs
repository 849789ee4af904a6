/*
 * Turns console commands into actions on the traffic simulator, the player car, pedestrian areas,
 * missions and Unity scene settings. Each public handler takes the command's key/value parameters,
 * reads only the keys it knows and ignores the rest, then writes feedback to
 * Game.Console.Console.instace in green for success and red for errors. The load and save handlers
 * build a path on the user's Desktop through GenerateXMLFilepath and time the work with
 * Time.realtimeSinceStartup. They report the elapsed seconds only when the operation succeeds.
 * Some handlers reach their targets through the serialized coreController, simulator and
 * simulatorLoader fields and others through CoreController.Instance, so both routes have to be set
 * up before commands run.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Console;
using Game.Cameras;
using Game.Core;
using Game.Traffic;

namespace Game.TrafficSimulator
{
    public class SimulatorConsole : MonoBehaviour
    {
        /// <summary>
        /// Used by StopCar, ResetToGraph, WarpTo, ResetTo, Editor and Gameplay to reach the player
        /// car and switch the core mode. This class never assigns it, so it has to be wired in the
        /// scene before those commands are used.
        /// </summary>
        public CoreController coreController;
        /// <summary>
        /// Target of the pause, freeze, remove and add-cars commands, the 'cars' and 'carsprofile'
        /// settings, SaveLevel, SaveAreas and the traffic heatmap, which reads its TrafficModel.
        /// </summary>
        public Simulator simulator;
        /// <summary>
        /// Used only by LoadLevel, for both the Desktop file branch and the text asset branch.
        /// </summary>
        public SimulatorLoader simulatorLoader;

        public SimulatorConsole()
        {
        }

        /// <summary>
        /// Prints the command reference and does nothing when no console instance exists. The words
        /// after each semicolon are the parameter keys the handlers look up, so "add cars; count 5"
        /// reaches AddCars with the key "count" set to "5".
        /// </summary>
        public void Help(Dictionary<string, string> parameters)
        {
            if (Game.Console.Console.instace != null)
            {
                Game.Console.Console.instace.AppendText("available commands:", Color.green);

                Game.Console.Console.instace.AppendText("    help", Color.yellow);

                Game.Console.Console.instace.AppendText("    load level; file [filename]", Color.yellow);
                Game.Console.Console.instace.AppendText("    load level; asset [assetname]", Color.yellow);

                Game.Console.Console.instace.AppendText("    save level; file [filename]", Color.yellow);

                Game.Console.Console.instace.AppendText("    load areas; file [filename]", Color.yellow);
                Game.Console.Console.instace.AppendText("    load areas; asset [assetname]", Color.yellow);

                Game.Console.Console.instace.AppendText("    save areas; file [filename]", Color.yellow);

                Game.Console.Console.instace.AppendText("    load missions; file [filename]", Color.yellow);
                Game.Console.Console.instace.AppendText("    load missions; asset [assetname]", Color.yellow);

                Game.Console.Console.instace.AppendText("    add cars; count [count]", Color.yellow);
                Game.Console.Console.instace.AppendText("    add pedestrians; count [count]", Color.yellow);

                Game.Console.Console.instace.AppendText("    remove cars", Color.yellow);
                Game.Console.Console.instace.AppendText("    remove pedestrians", Color.yellow);

                Game.Console.Console.instace.AppendText("    freeze cars", Color.yellow);
                Game.Console.Console.instace.AppendText("    unfreeze cars", Color.yellow);

                Game.Console.Console.instace.AppendText("    pause", Color.yellow);
                Game.Console.Console.instace.AppendText("    resume", Color.yellow);

                Game.Console.Console.instace.AppendText("    gameplay", Color.yellow);

                Game.Console.Console.instace.AppendText("    editor", Color.yellow);

                Game.Console.Console.instace.AppendText("    main menu", Color.yellow);

                Game.Console.Console.instace.AppendText("    add area points; count [count]", Color.yellow);

                Game.Console.Console.instace.AppendText("    save heatmap; type [areas|traffic] file [filename] scale [scale]", Color.yellow);

                Game.Console.Console.instace.AppendText("    stop car", Color.yellow);

                Game.Console.Console.instace.AppendText("    warp to; position x,y,z; rotation value", Color.yellow);
                Game.Console.Console.instace.AppendText("    reset to; position x,y,z; rotation value; pause false", Color.yellow);
                Game.Console.Console.instace.AppendText("    reset to graph; pause false", Color.yellow);

                Game.Console.Console.instace.AppendText("    help set", Color.yellow);
                Game.Console.Console.instace.AppendText("    set; [setting] [value]", Color.yellow);

                Game.Console.Console.instace.AppendText("    help show", Color.yellow);
                Game.Console.Console.instace.AppendText("    [show/hide] [what]", Color.yellow);

                Game.Console.Console.instace.AppendText("    destroy; layer [layername]", Color.yellow);
                Game.Console.Console.instace.AppendText("    destroy; object [objectname]", Color.yellow);

                Game.Console.Console.instace.AppendText("    car config", Color.yellow);

                Game.Console.Console.instace.AppendText("    quiz", Color.yellow);
                Game.Console.Console.instace.AppendText("    cinema", Color.yellow);
                Game.Console.Console.instace.AppendText("    crash popup", Color.yellow);
            }
        }

        /// <summary>
        /// Lists the keys that Set understands. Set checks each key on its own, so one command can
        /// carry several settings at once.
        /// </summary>
        public void HelpSet()
        {
            if (Game.Console.Console.instace != null)
            {
                Game.Console.Console.instace.AppendText("available commands for set:", Color.green);

                Game.Console.Console.instace.AppendText("    set; shadows [on/off]", Color.yellow);

                Game.Console.Console.instace.AppendText("    set; quality [0..5]", Color.yellow);

                Game.Console.Console.instace.AppendText("    set; cars [dynamic/kinematic]", Color.yellow);

                Game.Console.Console.instace.AppendText("    set; renderers [on/off] layer [layername]", Color.yellow);

                Game.Console.Console.instace.AppendText("    set; ortho [size]", Color.yellow);

                Game.Console.Console.instace.AppendText("    set; mousesensitivity [value]", Color.yellow);

                Game.Console.Console.instace.AppendText("    set; carsprofile [profile]", Color.yellow);

                Game.Console.Console.instace.AppendText("    set; diffuse on", Color.yellow);

                Game.Console.Console.instace.AppendText("    set; terrain [on/off]", Color.yellow);

                Game.Console.Console.instace.AppendText("    set; farclipping [value]", Color.yellow);

                Game.Console.Console.instace.AppendText("    set; daytime [value]", Color.yellow);

                Game.Console.Console.instace.AppendText("    set; movementspeed [value]", Color.yellow);

                Game.Console.Console.instace.AppendText("    set; renderingpath [forward/deferred]", Color.yellow);

                Game.Console.Console.instace.AppendText("    set; fog [on/off]", Color.yellow);

                Game.Console.Console.instace.AppendText("    set; visualizeboxcolliders [on/off]", Color.yellow);

                Game.Console.Console.instace.AppendText("    set; lightsquality [low/medium/high]", Color.yellow);
            }
        }

        /// <summary>
        /// Lists the two show/hide forms, which map onto ShowSituations and HideSituations.
        /// </summary>
        public void HelpShow()
        {
            if (Game.Console.Console.instace != null)
            {
                Game.Console.Console.instace.AppendText("available commands for show / hide:", Color.green);

                Game.Console.Console.instace.AppendText("    show situations", Color.yellow);
                Game.Console.Console.instace.AppendText("    hide situations", Color.yellow);
            }
        }

        /// <summary>
        /// Switches the static AICar.CrashToCubeParticles flag on for all AI cars. No command in
        /// this class turns it back off.
        /// </summary>
        public void Minecraft()
        {
            if (Game.Console.Console.instace != null)
            {
                Game.Console.Console.instace.AppendText("Enjoy cubes :)", Color.green);
            }

            AICar.CrashToCubeParticles = true;
        }

        /// <summary>
        /// Activates the GameObject of the dangerous situations setup. The path goes through
        /// CoreController.Instance, not through the serialized coreController field.
        /// </summary>
        public void ShowSituations()
        {
            CoreController.Instance.gameplay.dangerousSituationsController.dangerousSituationsSetup.gameObject.SetActive(true);
        }

        /// <summary>
        /// Counterpart of ShowSituations; it deactivates the same GameObject.
        /// </summary>
        public void HideSituations()
        {
            CoreController.Instance.gameplay.dangerousSituationsController.dangerousSituationsSetup.gameObject.SetActive(false);
        }

        /// <summary>
        /// Ignores its parameters and only opens the car configurator through
        /// CoreController.Instance.
        /// </summary>
        public void CarConfig(Dictionary<string, string> parameters)
        {
            CoreController.Instance.OpenCarConfigurator();
        }

        /// <summary>
        /// Hands the requested number of extra random points to the pedestrian areas controller,
        /// which does the generation. Without a 'count' key it prints an error and changes nothing.
        /// </summary>
        public void AddAreaPoints(Dictionary<string, string> parameters)
        {
            if (parameters.ContainsKey("count"))
            {
                int count = int.Parse(parameters["count"]);
                CoreController.Instance.simulator.pedestriansController.pedestrianAreasController.GenerateAdditionalRandomPoints(count);
            }
            else
            {
                Game.Console.Console.instace.AppendText("no 'count' parametr specified for 'add pedestrian points' function", Color.red);
            }
        }

        /// <summary>
        /// The 'layer' and 'object' keys are handled independently, so one call can clear a whole
        /// layer and then a named object. LayerMask.NameToLayer returns -1 for an unknown layer
        /// name, and since no GameObject has layer -1, nothing is destroyed in that case.
        /// </summary>
        public void Destroy(Dictionary<string, string> parameters)
        {
            if (parameters.ContainsKey("layer"))
            {
                string layerName = parameters["layer"];
                int layer = LayerMask.NameToLayer(layerName);

                // FindObjectsOfType returns only active objects. Unity defers GameObject.Destroy
                // to the end of the frame, so the array stays valid while the loop runs.
                GameObject[] gameObjects = GameObject.FindObjectsOfType<GameObject>();
                for (int i = 0; i < gameObjects.Length; i++)
                {
                    if (gameObjects[i].layer == layer)
                    {
                        GameObject.Destroy(gameObjects[i]);
                    }
                }
            }

            if (parameters.ContainsKey("object"))
            {
                string objectName = parameters["object"];

                // GameObject.Find returns a single active object with that name or path, so when
                // several objects share the name, only that one is destroyed.
                GameObject gameObject = GameObject.Find(objectName);
                if (gameObject != null)
                {
                    GameObject.Destroy(gameObject);
                }
            }
        }

        /// <summary>
        /// Does nothing when no player car exists; the parameters are not read.
        /// </summary>
        public void StopCar(Dictionary<string, string> parameters)
        {
            if (coreController.gameplay.carController.PlayerCar != null)
            {
                coreController.gameplay.carController.PlayerCar.StopCar();
            }
        }

        /// <summary>
        /// The pause flag is true only for the exact text "true". Values such as "True" or "1"
        /// leave it false, so the car is reset to the nearest edge without pausing.
        /// </summary>
        public void ResetToGraph(Dictionary<string, string> parameters)
        {
            bool pause = false;

            if (parameters.ContainsKey("pause"))
            {
                pause = parameters["pause"] == "true";
            }

            if (coreController.gameplay.carController.PlayerCar != null)
            {
                coreController.gameplay.carController.PlayerCar.ResetToNearestEdge(pause);
            }
        }

        /// <summary>
        /// Any key left out falls back to the origin and a rotation of 0. Nothing is warped when
        /// there is no player car.
        /// </summary>
        public void WarpTo(Dictionary<string, string> parameters)
        {
            Vector3 position = Vector3.zero;
            float rotation = 0.0f;

            if (parameters.ContainsKey("position"))
            {
                // Empty pieces are dropped, so "10,,0,-5" still yields three values (10, 0, -5).
                // Any other count, such as "10,0", leaves the position at Vector3.zero instead of
                // setting part of it.
                string[] values = parameters["position"].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (values.Length == 3)
                {
                    position.x = float.Parse(values[0]);
                    position.y = float.Parse(values[1]);
                    position.z = float.Parse(values[2]);
                }
            }

            if (parameters.ContainsKey("rotation"))
            {
                rotation = float.Parse(parameters["rotation"]);
            }

            if (coreController.gameplay.carController.PlayerCar != null)
            {
                coreController.gameplay.carController.PlayerCar.WarpTo(position, rotation);
            }
        }

        /// <summary>
        /// Parses position and rotation in the same way as WarpTo and the pause flag in the same
        /// way as ResetToGraph, then passes all three to the player car's ResetTo. Every key left
        /// out keeps its default of zero position, zero rotation or no pause.
        /// </summary>
        public void ResetTo(Dictionary<string, string> parameters)
        {
            Vector3 position = Vector3.zero;
            float rotation = 0.0f;
            bool pause = false;

            if (parameters.ContainsKey("position"))
            {
                string[] values = parameters["position"].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (values.Length == 3)
                {
                    position.x = float.Parse(values[0]);
                    position.y = float.Parse(values[1]);
                    position.z = float.Parse(values[2]);
                }
            }

            if (parameters.ContainsKey("rotation"))
            {
                rotation = float.Parse(parameters["rotation"]);
            }

            if (parameters.ContainsKey("pause"))
            {
                pause = parameters["pause"] == "true";
            }

            if (coreController.gameplay.carController.PlayerCar != null)
            {
                coreController.gameplay.carController.PlayerCar.ResetTo(position, rotation, pause);
            }
        }

        /// <summary>
        /// The file name defaults to "heatmap" and the scale to 5, but 'type' has no default. A
        /// command without a type therefore reaches the error branch. For example, "save heatmap;
        /// type traffic" writes "heatmap" at scale 5 from the current traffic model.
        /// </summary>
        public void SaveHeatmap(Dictionary<string, string> parameters)
        {
            string filename = "heatmap";
            int scale = 5;
            string type = string.Empty;

            if (parameters.ContainsKey("type"))
            {
                type = parameters["type"];
            }

            if (parameters.ContainsKey("file"))
            {
                filename = parameters["file"];
            }

            if (parameters.ContainsKey("scale"))
            {
                scale = int.Parse(parameters["scale"]);
            }

            // The comparison is exact and case-sensitive, so "Areas" falls through to the error
            // message.
            if (type == "areas")
            {
                CoreController.Instance.simulator.pedestriansController.pedestrianAreasController.SaveHeatmapToDesktop(filename, scale);
            }
            else if (type == "traffic")
            {
                // The traffic heatmap is drawn from simulator.TrafficModel through the serialized
                // field. The areas heatmap is reached through CoreController.Instance.
                TrafficHeatmapGenerator.SaveTrafficHeatmapToDesktop(simulator.TrafficModel, filename, scale);
            }
            else
            {
                Game.Console.Console.instace.AppendText("'type' parametr must be 'areas' or 'traffic]", Color.red);
            }
        }

        /// <summary>
        /// Each setting key is checked on its own, in the fixed order below, and unknown keys are
        /// ignored. For example, "set; fog off shadows on" turns shadows on for directional lights
        /// and then turns fog off.
        /// </summary>
        public void Set(Dictionary<string, string> parameters)
        {
            if (parameters.ContainsKey("lightsquality"))
            {
                string valueStr = parameters["lightsquality"];

                // Every CarLights in the scene gets the same quality. Any value other than low,
                // medium or high matches no case and leaves the lights as they were, while the
                // message below still echoes the value.
                CarLights[] carsLights = GameObject.FindObjectsOfType<CarLights>();
                for (int i = 0; i < carsLights.Length; i++)
                {
                    switch (valueStr)
                    {
                        case "low":
                            carsLights[i].LightsQuality = CarLightsQuality.Low;
                            break;

                        case "medium":
                            carsLights[i].LightsQuality = CarLightsQuality.Medium;
                            break;

                        case "high":
                            carsLights[i].LightsQuality = CarLightsQuality.High;
                            break;
                    }
                }

                Game.Console.Console.instace.AppendText("car lights quality set to: " + valueStr, Color.green);
            }

            if (parameters.ContainsKey("quality"))
            {
                int quality = int.Parse(parameters["quality"]);

                // The index has to name an existing quality level. With six levels, 0 to 5 are
                // applied and 6 or -1 are ignored without a message. The second argument of
                // SetQualityLevel also applies the expensive changes that go with the level.
                if (quality >= 0 && quality < QualitySettings.names.Length)
                {
                    QualitySettings.SetQualityLevel(quality, true);

                    Game.Console.Console.instace.AppendText("quality level set to: " + QualitySettings.names[quality], Color.green);
                }
            }

            if (parameters.ContainsKey("quality"))
            {
                int quality = int.Parse(parameters["quality"]);

                if (quality >= 0 && quality < QualitySettings.names.Length)
                {
                    QualitySettings.SetQualityLevel(quality, true);

                    Game.Console.Console.instace.AppendText("quality level set to: " + QualitySettings.names[quality], Color.green);
                }
            }

            // Only directional lights are changed. "on" gives hard shadows and any other value
            // removes shadows, so "off" and a typo have the same effect.
            if (parameters.ContainsKey("shadows"))
            {
                bool on = parameters["shadows"] == "on";

                Light[] lights = GameObject.FindObjectsOfType<Light>();
                if (lights != null)
                {
                    for (int i = 0; i < lights.Length; i++)
                    {
                        if (lights[i].type == LightType.Directional)
                        {
                            if (on)
                            {
                                lights[i].shadows = LightShadows.Hard;
                            }
                            else
                            {
                                lights[i].shadows = LightShadows.None;
                            }
                        }
                    }
                }
            }

            // Sets a static flag on PlayerCar, so it affects the player car class as a whole
            // rather than one instance.
            if (parameters.ContainsKey("visualizeboxcolliders"))
            {
                bool on = parameters["visualizeboxcolliders"] == "on";
                PlayerCar.VisualizeBoxColliders = on;
            }

            // "dynamic" makes the simulator cars non-kinematic and "kinematic" makes them
            // kinematic. Any other value is ignored.
            if (parameters.ContainsKey("cars"))
            {
                string carsKinematic = parameters["cars"];
                if (carsKinematic == "dynamic")
                {
                    simulator.SetCarsKinematic(false);
                }
                else if (carsKinematic == "kinematic")
                {
                    simulator.SetCarsKinematic(true);
                }
            }

            // Both keys have to be present. Only MeshRenderer components are toggled, and an
            // unknown layer name resolves to -1, which matches no object.
            if (parameters.ContainsKey("renderers") && parameters.ContainsKey("layer"))
            {
                string valueStr = parameters["renderers"];
                string layerStr = parameters["layer"];

                bool enabled = valueStr == "on";
                int layer = LayerMask.NameToLayer(layerStr);

                MeshRenderer[] renderers = GameObject.FindObjectsOfType<MeshRenderer>();
                for (int i = 0; i < renderers.Length; i++)
                {
                    if (renderers[i].gameObject.layer == layer)
                    {
                        renderers[i].enabled = enabled;
                    }
                }
            }

            // The size is passed unchanged to the editor camera's SetOrthoSize.
            if (parameters.ContainsKey("ortho"))
            {
                float orthoSize = float.Parse(parameters["ortho"]);
                CoreController.Instance.editorCamera.SetOrthoSize(orthoSize);
            }

            // The X and Y sensitivity of every SmoothMouseLook and the sensitivity of every
            // GameCameraControl are set to the same value.
            if (parameters.ContainsKey("mousesensitivity"))
            {
                float sensitivity = float.Parse(parameters["mousesensitivity"]);

                SmoothMouseLook[] mouseLooks = GameObject.FindObjectsOfType<SmoothMouseLook>();
                foreach (SmoothMouseLook mouseLook in mouseLooks)
                {
                    mouseLook.sensitivityX = sensitivity;
                    mouseLook.sensitivityY = sensitivity;
                }

                GameCameraControl[] gameCameras = GameObject.FindObjectsOfType<GameCameraControl>();
                foreach (GameCameraControl gameCamera in gameCameras)
                {
                    gameCamera.mouseSensitivity = sensitivity;
                }
            }

            // Builds a new SimulatorCarsProfile from the raw text and replaces the simulator's
            // current profile with it.
            if (parameters.ContainsKey("carsprofile"))
            {
                string carsProfileStr = parameters["carsprofile"];

                simulator.CarsProfile = new SimulatorCarsProfile(carsProfileStr);
            }

            // Only the value "on" does anything. No command here puts the original shaders back.
            if (parameters.ContainsKey("diffuse"))
            {
                string diffuseStr = parameters["diffuse"];
                if (diffuseStr == "on")
                {
                    Renderer[] renderers = GameObject.FindObjectsOfType<Renderer>();
                    Shader diffuseShader = Shader.Find("Diffuse");

                    for (int i = 0; i < renderers.Length; i++)
                    {
                        // Reading Renderer.material gives each renderer its own material instance,
                        // so the shader change does not touch shared material assets.
                        renderers[i].material.shader = diffuseShader;
                    }
                }
            }

            // The same distance goes to the car camera and the FPS avatar camera. Other cameras
            // keep their far plane.
            if (parameters.ContainsKey("farclipping"))
            {
                float distance = float.Parse(parameters["farclipping"]);

                CoreController.Instance.gameplay.carController.carCamera.GetComponent<Camera>().farClipPlane = distance;
                CoreController.Instance.gameplay.fpsController.fpsAvatar.avatarCamera.farClipPlane = distance;
            }

            // The forward, sideways and backwards maximum speeds of every CharacterMotor are set
            // to the same value.
            if (parameters.ContainsKey("movementspeed"))
            {
                float speed = float.Parse(parameters["movementspeed"]);

                CharacterMotor[] motors = GameObject.FindObjectsOfType<CharacterMotor>();
                foreach (var motor in motors)
                {
                    motor.movement.maxForwardSpeed = speed;
                    motor.movement.maxSidewaysSpeed = speed;
                    motor.movement.maxBackwardsSpeed = speed;
                }
            }

            // "on" activates the object named "Terrain" and any other value deactivates it. When
            // no active object has that name, nothing happens.
            if (parameters.ContainsKey("terrain"))
            {
                bool terrainOn = parameters["terrain"] == "on";

                GameObject terrain = GameObject.Find("Terrain");
                if (terrain != null)
                {
                    terrain.SetActive(terrainOn);
                }
            }

            // Turns on global fog only for the exact value "on"; any other value turns it off.
            if (parameters.ContainsKey("fog"))
            {
                bool fogOn = parameters["fog"] == "on";

                RenderSettings.fog = fogOn;
            }

            // Only the car camera's rendering path changes. "deferred" selects
            // RenderingPath.DeferredLighting, and other values are ignored.
            if (parameters.ContainsKey("renderingpath"))
            {
                string renderingStr = parameters["renderingpath"];
                if (renderingStr == "forward")
                {
                    CoreController.Instance.gameplay.carController.carCamera.GetComponent<Camera>().renderingPath = RenderingPath.Forward;
                }
                else if (renderingStr == "deferred")
                {
                    CoreController.Instance.gameplay.carController.carCamera.GetComponent<Camera>().renderingPath = RenderingPath.DeferredLighting;
                }
            }

            if (parameters.ContainsKey("daytime"))
            {
                // The integer is turned into a scheme by DaytimeScheme.GetSchemeByIndex, and that
                // scheme is applied through the daytime controller.
                int schemeIndex = int.Parse(parameters["daytime"]);

                CoreController.Instance.daytimeController.ApplyDaytimeScheme(DaytimeScheme.GetSchemeByIndex(schemeIndex));
            }
        }

        public void MainMenu()
        {
            // Loads the scene named "MainMenu" by name, which replaces the current scene and
            // everything in it.
            Application.LoadLevel("MainMenu");
        }

        public void Editor()
        {
            // Switches the core mode on the serialized coreController, not on
            // CoreController.Instance.
            coreController.CoreMode = CoreMode.Editor;
        }

        public void Gameplay()
        {
            coreController.CoreMode = CoreMode.Gameplay;
        }

        /// <summary>
        /// Forwards to the simulator and ignores the parameters. Resume is its counterpart.
        /// </summary>
        public void Pause(Dictionary<string, string> parameters)
        {
            simulator.PauseSimulator();
        }

        public void Resume(Dictionary<string, string> parameters)
        {
            simulator.ResumeSimulator();
        }

        /// <summary>
        /// Forwards to the simulator without arguments. UnfreezeCars is its counterpart.
        /// </summary>
        public void FreezeCars(Dictionary<string, string> parameters)
        {
            simulator.FreezeCars();
        }

        public void UnfreezeCars(Dictionary<string, string> parameters)
        {
            simulator.UnfreezeCars();
        }

        /// <summary>
        /// Clears every car through the simulator. RemovePedestrians does the same for pedestrians
        /// through the pedestrians controller.
        /// </summary>
        public void RemoveCars(Dictionary<string, string> parameters)
        {
            simulator.RemoveAllCars();
        }

        public void RemovePedestrians(Dictionary<string, string> parameters)
        {
            simulator.pedestriansController.RemoveAllPedestrians();
        }

        /// <summary>
        /// Checks the parameters in two steps: a missing 'count' key and a value that is not an
        /// integer each print an error and return before any car is added. The reported number
        /// counts only the AddCar calls that succeeded, so "count 10" with 3 refused spawns prints
        /// "7 cars added". A count of zero or less skips the loop and prints "0 cars added".
        /// </summary>
        public void AddCars(Dictionary<string, string> parameters)
        {
            if (!parameters.ContainsKey("count"))
            {
                if (Game.Console.Console.instace != null)
                {
                    Game.Console.Console.instace.AppendText("no 'count' parametr specified for 'add cars' function", Color.red);
                }

                return;
            }

            int carsToAdd = 0;

            try
            {
                carsToAdd = int.Parse(parameters["count"]);
            }
            catch (System.Exception)
            {
                Game.Console.Console.instace.AppendText("'count' parametr has to be an integer value for 'add cars' function", Color.red);

                return;
            }

            int carsAdded = 0;
            for (int i = 0; i < carsToAdd; i++)
            {
                // AddCar is called once per requested car with the same arguments each time. Its
                // boolean result decides whether that car is counted.
                if (simulator.AddCar(0, true))
                {
                    carsAdded++;
                }
            }

            if (Game.Console.Console.instace != null)
            {
                Game.Console.Console.instace.AppendText(carsAdded + " cars added", Color.green);
            }
        }

        /// <summary>
        /// Validates 'count' in the same way as AddCars. Instead of spawning pedestrians directly,
        /// it raises the controller's PedestriansCount target, so "count 5" on a target of 20 sets
        /// 25, and a negative count lowers the target.
        /// </summary>
        public void AddPedestrians(Dictionary<string, string> parameters)
        {
            if (!parameters.ContainsKey("count"))
            {
                if (Game.Console.Console.instace != null)
                {
                    Game.Console.Console.instace.AppendText("no 'count' parametr specified for 'add pedestrians' function", Color.red);
                }

                return;
            }

            int pedestriansToAdd = 0;

            try
            {
                pedestriansToAdd = int.Parse(parameters["count"]);
            }
            catch (System.Exception)
            {
                Game.Console.Console.instace.AppendText("'count' parametr has to be an integer value for 'add pedestrians' function", Color.red);

                return;
            }

            simulator.pedestriansController.PedestriansCount += pedestriansToAdd;
        }

        /// <summary>
        /// Quiz, Cinema and CrashPopup ignore their parameters and only open the matching gameplay
        /// GUI screen.
        /// </summary>
        public void Quiz(Dictionary<string, string> parameters)
        {
            CoreController.Instance.gameplay.gameplayGUI.ShowQuiz();
        }

        public void Cinema(Dictionary<string, string> parameters)
        {
            CoreController.Instance.gameplay.gameplayGUI.ShowCinema();
        }

        public void CrashPopup(Dictionary<string, string> parameters)
        {
            CoreController.Instance.gameplay.gameplayGUI.ShowCrashCinemaPopup();
        }

        /// <summary>
        /// 'file' wins over 'asset' when both are given. A file name is resolved on the Desktop
        /// with .xml added when missing, while an asset name is prefixed with "Config/" and loaded
        /// as a text asset.
        /// </summary>
        public void LoadLevel(Dictionary<string, string> parameters)
        {
            if (parameters.ContainsKey("file"))
            {
                string directory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                string filename = parameters["file"];

                string xmlFilePath = GenerateXMLFilepath(directory, filename);

                // Time.realtimeSinceStartup does not depend on the time scale, so the reported
                // load time is correct even while the simulation is paused.
                float startTime = Time.realtimeSinceStartup;
                // When the load fails, the loader prints the error and the level is reset to an
                // empty one, as CoreController.LoadLevel does.
                if (!simulatorLoader.LoadFromFile(xmlFilePath))
                {
                    CoreController.Instance.editor.NewLevel();
                    return;
                }
                float enlapsedTime = Time.realtimeSinceStartup - startTime;

                if (Game.Console.Console.instace != null)
                {
                    Game.Console.Console.instace.AppendText("level loaded in " + enlapsedTime + " sec.", Color.green);
                }
            }
            else if (parameters.ContainsKey("asset"))
            {
                string assetName = parameters["asset"];

                string assetPath = "Config/" + assetName;
                float startTime = Time.realtimeSinceStartup;
                // A failed asset load resets the editor to a new level in the same way as the file
                // branch, and no timing is printed.
                if (!simulatorLoader.LoadFromTextAsset(assetPath))
                {
                    CoreController.Instance.editor.NewLevel();
                    return;
                }
                float enlapsedTime = Time.realtimeSinceStartup - startTime;

                if (Game.Console.Console.instace != null)
                {
                    Game.Console.Console.instace.AppendText("level loaded in " + enlapsedTime + " sec.", Color.green);
                }
            }
            else
            {
                if (Game.Console.Console.instace != null)
                {
                    Game.Console.Console.instace.AppendText("no 'file' nor 'asset' parametr specified for 'load level' function", Color.red);
                }
            }
        }

        /// <summary>
        /// Writes simulator.TrafficModel as XML to a Desktop file. The only form is 'file'; there
        /// is no asset branch.
        /// </summary>
        public void SaveLevel(Dictionary<string, string> parameters)
        {
            if (parameters.ContainsKey("file"))
            {
                string directory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                string filename = parameters["file"];

                string xmlFilePath = GenerateXMLFilepath(directory, filename);

                float startTime = Time.realtimeSinceStartup;
                IModelSaver saver = new XMLModelSaver();
                // A false result from the saver prints the full path it tried and skips the timing
                // message.
                if (!saver.SaveModel(simulator.TrafficModel, xmlFilePath))
                {
                    if (Game.Console.Console.instace != null)
                    {
                        Game.Console.Console.instace.AppendText("error saving level file: " + xmlFilePath, Color.red);
                    }

                    return;
                }
                float enlapsedTime = Time.realtimeSinceStartup - startTime;

                if (Game.Console.Console.instace != null)
                {
                    Game.Console.Console.instace.AppendText("level saved in " + enlapsedTime + " sec.", Color.green);
                }
            }
            else
            {
                if (Game.Console.Console.instace != null)
                {
                    Game.Console.Console.instace.AppendText("no 'file' parametr specified for 'save level' function", Color.red);
                }
            }
        }

        /// <summary>
        /// Has the same 'file' then 'asset' order as LoadLevel, but the target is the pedestrian
        /// areas controller. On failure it just returns, without resetting anything and without a
        /// message of its own.
        /// </summary>
        public void LoadAreas(Dictionary<string, string> parameters)
        {
            if (parameters.ContainsKey("file"))
            {
                string directory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                string filename = parameters["file"];

                string xmlFilePath = GenerateXMLFilepath(directory, filename);

                float startTime = Time.realtimeSinceStartup;
                if (!CoreController.Instance.simulator.pedestriansController.pedestrianAreasController.LoadFromFile(xmlFilePath))
                {
                    return;
                }
                float enlapsedTime = Time.realtimeSinceStartup - startTime;

                if (Game.Console.Console.instace != null)
                {
                    Game.Console.Console.instace.AppendText("areas loaded in " + enlapsedTime + " sec.", Color.green);
                }
            }
            else if (parameters.ContainsKey("asset"))
            {
                string assetName = parameters["asset"];

                string assetPath = "Config/" + assetName;
                float startTime = Time.realtimeSinceStartup;
                if (!CoreController.Instance.simulator.pedestriansController.pedestrianAreasController.LoadFromTextAsset(assetPath))
                {
                    return;
                }
                float enlapsedTime = Time.realtimeSinceStartup - startTime;

                if (Game.Console.Console.instace != null)
                {
                    Game.Console.Console.instace.AppendText("areas loaded in " + enlapsedTime + " sec.", Color.green);
                }
            }
            else
            {
                if (Game.Console.Console.instace != null)
                {
                    Game.Console.Console.instace.AppendText("no 'file' nor 'asset' parametr specified for 'load areas' function", Color.red);
                }
            }
        }

        /// <summary>
        /// Saves the areas list currently held by the pedestrian areas controller, reached through
        /// the serialized simulator, with the XML areas saver.
        /// </summary>
        public void SaveAreas(Dictionary<string, string> parameters)
        {
            if (parameters.ContainsKey("file"))
            {
                string directory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                string filename = parameters["file"];

                string xmlFilePath = GenerateXMLFilepath(directory, filename);

                float startTime = Time.realtimeSinceStartup;
                IPedestrianAreasSaver saver = new PedestrianAreasXMLSaver();
                List<PedestrianArea> areas = simulator.pedestriansController.pedestrianAreasController.PedestrianAreas;
                if (!saver.SavePedestrianAreas(areas, xmlFilePath))
                {
                    if (Game.Console.Console.instace != null)
                    {
                        Game.Console.Console.instace.AppendText("error saving areas file: " + xmlFilePath, Color.red);
                    }

                    return;
                }
                float enlapsedTime = Time.realtimeSinceStartup - startTime;

                if (Game.Console.Console.instace != null)
                {
                    Game.Console.Console.instace.AppendText("areas saved in " + enlapsedTime + " sec.", Color.green);
                }
            }
            else
            {
                if (Game.Console.Console.instace != null)
                {
                    Game.Console.Console.instace.AppendText("no 'file' parametr specified for 'save areas' function", Color.red);
                }
            }
        }

        /// <summary>
        /// Loads missions into the gameplay mission controller. The 'file' and 'asset' branches
        /// work as in LoadAreas, and a failed load just returns.
        /// </summary>
        public void LoadMissions(Dictionary<string, string> parameters)
        {
            if (parameters.ContainsKey("file"))
            {
                string directory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                string filename = parameters["file"];

                string xmlFilePath = GenerateXMLFilepath(directory, filename);

                float startTime = Time.realtimeSinceStartup;
                if (!CoreController.Instance.gameplay.missionController.LoadMissionsFromFile(xmlFilePath))
                {
                    return;
                }

                float enlapsedTime = Time.realtimeSinceStartup - startTime;

                if (Game.Console.Console.instace != null)
                {
                    Game.Console.Console.instace.AppendText("missions loaded in " + enlapsedTime + " sec.", Color.green);
                }
            }
            else if (parameters.ContainsKey("asset"))
            {
                string assetName = parameters["asset"];

                string assetPath = "Config/" + assetName;
                float startTime = Time.realtimeSinceStartup;
                if (!CoreController.Instance.gameplay.missionController.LoadMissionsFromTextAsset(assetPath))
                {
                    return;
                }

                float enlapsedTime = Time.realtimeSinceStartup - startTime;

                if (Game.Console.Console.instace != null)
                {
                    Game.Console.Console.instace.AppendText("missions loaded in " + enlapsedTime + " sec.", Color.green);
                }
            }
            else
            {
                if (Game.Console.Console.instace != null)
                {
                    Game.Console.Console.instace.AppendText("no 'file' nor 'asset' parametr specified for 'load missions' function", Color.red);
                }
            }
        }

        #region Private

        /// <summary>
        /// Adds a separator only when the directory lacks one at its end, and adds ".xml" only when
        /// the name lacks it. For example, "Desk" and "city" give "Desk" + separator + "city.xml",
        /// while "city.xml" gains no second extension. The extension check is case-sensitive, so
        /// "city.XML" becomes "city.XML.xml".
        /// </summary>
        private string GenerateXMLFilepath(string directory, string filename)
        {
            string filePath = directory;

            if (directory.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                filePath += filename;
            }
            else
            {
                filePath += System.IO.Path.DirectorySeparatorChar.ToString() + filename;
            }

            if (!filename.EndsWith(".xml"))
            {
                filePath += ".xml";
            }

            return filePath;
        }

        #endregion
    }
}
