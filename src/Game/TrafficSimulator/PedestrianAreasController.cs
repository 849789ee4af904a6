/*
 * Holds the pedestrian areas, each a set of sample points, and a BSP tree over all their points
 * for nearest-point lookups in the XZ plane. Areas are loaded from an XML file or a Resources text
 * asset. A text asset reuses the static preloaded list and tree when its path matches. Areas can
 * also be grown at runtime: Update samples random points on objects tagged Walkable, weighted by
 * their size, and adds up to MaxRandomPointsPerFrame points a frame. Each point joins the first
 * area it has a path to, progress shows on a loader canvas, and at the end areas below
 * MinSquareMetersArea are dropped and the tree is rebuilt.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Game.Core;
using Game.BSP;
using Game.Console;
using System.IO;

namespace Game.TrafficSimulator
{
    /// <summary>
    /// Třída definující chodníkový systém
    /// </summary>
    public class PedestrianAreasController : MonoBehaviour
    {
        /// <summary>
        /// Predefinovaný chodníkový systém od uživatele
        /// </summary>
        public static bool HasPreloadedAsset = false;
        /// <summary>
        /// Seznam predefinovaných chodníků od uživatele
        /// </summary>
        public static List<PedestrianArea> PreloadedPedestrianAreas;
        /// <summary>
        /// Preloadovaný BSP strom
        /// </summary>
        public static BSPNode PreloadedBSPNode;
        /// <summary>
        /// Hodnota nastavená jako maximální hodnota bodů, které budou generovány každý snímek.
        /// </summary>
        public static int MaxRandomPointsPerFrame = 100;
        /// <summary>
        /// Minimální čtvereční možná oblast pro obslužný chodníkový systém.
        /// </summary>
        public static float MinSquareMetersArea = 400;

        /// <summary>
        /// Vykreslit mapu chodníkového systému
        /// </summary>
        public static bool DrawDebugPointsInEditor = false;

        public Canvas loaderCanvas;
        public Text loaderText;

        /// <summary>
        /// Set only by GenerateAdditionalRandomPoints and cleared by the PedestrianAreas setter and
        /// AreasGenerated; Update adds points only while it is true.
        /// </summary>
        private bool pointsGenerationEnabled;
        private List<PedestrianArea> pedestrianAreas;
        /// <summary>
        /// Built lazily on the first random point request and never rebuilt afterwards, so it
        /// reflects the Walkable objects present at that moment.
        /// </summary>
        private List<Pavement> pavements;
        private float initProgress;
        /// <summary>
        /// Number of points held across all areas. The setter sets it to the loaded total and each
        /// accepted generated point adds one; generation runs until it reaches maxRandomPoints.
        /// </summary>
        private int randomPointsCounter;
        private int maxRandomPoints;
        /// <summary>
        /// Null until a load or a finished generation builds it; while null, FindNearestArea
        /// reports no point.
        /// </summary>
        private BSPNode rootBSPNode;
        public static string PreloadedAsset = string.Empty;

        /// <summary>
        /// Načte chodníkový systém z textového souboru dle cesty
        /// </summary>
        /// <param name="assetPath">cesta k textovému souboru</param>
        /// <returns></returns>
        public static bool PreloadFromTextAsset(string assetPath)
        {
            // The pattern test fails when Resources.Load finds nothing, and all preload statics
            // are reset so that LoadFromTextAsset cannot match a stale path.
            if (!(Resources.Load(assetPath, typeof(TextAsset)) is TextAsset asset))
            {
                HasPreloadedAsset = false;
                PreloadedAsset = string.Empty;
                PreloadedPedestrianAreas = null;
                PreloadedBSPNode = null;
                return false;
            }
            string xmlText = asset.text;
            IPedestrianAreasLoader loader = new PedestrianAreasXMLLoader();
            List<PedestrianArea> preloadPedestrianAreas = loader.LoadPedestrianAreasXml(xmlText);
            if (preloadPedestrianAreas != null)
            {
                HasPreloadedAsset = true;
                PreloadedAsset = assetPath;
                PreloadedPedestrianAreas = preloadPedestrianAreas;
                // The tree is built once here and then shared by reference with every controller
                // that loads the same path.
                PreloadedBSPNode = BuildBSPSearchTree(preloadPedestrianAreas);
                return true;
            }
            else
            {
                HasPreloadedAsset = false;
                PreloadedAsset = string.Empty;
                PreloadedPedestrianAreas = null;
                PreloadedBSPNode = null;
                return false;
            }
        }

        /// <summary>
        /// Vytvoří BSP strom z chodníkových systémů
        /// </summary>
        /// <param name="areas">chodník obsluhováné systému</param>
        /// <returns></returns>
        public static BSPNode BuildBSPSearchTree(List<PedestrianArea> areas)
        {
            // Each area's points are flattened into BSP points that keep a reference to their
            // owning area, so a nearest-point hit also yields its area.
            List<BSPPoint> pedestrianAreasPoints = new List<BSPPoint>();
            for (int i = 0; i < areas.Count; i++)
            {
                for (int j = 0; j < areas[i].Points.Count; j++)
                {
                    pedestrianAreasPoints.Add(new PedestrianAreaBSPPoint(areas[i].Points[j], areas[i]));
                }
            }
            BSPNode rootNode = new BSPNode(pedestrianAreasPoints);
            rootNode.RecursiveSplit(50);
            return rootNode;
        }

        /// <summary>
        /// Kalkuluje pravděpodobnost pavement
        /// </summary>
        /// <param name="pavements">seznam chodníků</param>
        /// <returns></returns>
        public static List<Pavement> CalculatePavementsPropabilities(List<Pavement> pavements)
        {
            // Celková plocha všech povrchů (pavements)
            List<Pavement> output = new List<Pavement>();
            // Each pavement gets the slice [Min, Max) of the range 0 to 1 in proportion to its
            // area, laid end to end. Example: areas 30 and 10 give 0 to 0.75 and 0.75 to 1.
            float totalArea = 0;
            for (int i = 0; i < pavements.Count; i++)
            {
                totalArea += pavements[i].Area;
            }
            // Min a Max hodnota pro propabilitu jednoho pavement
            float prevMax = 0;
            for (int i = 0; i < pavements.Count; i++)
            {
                Pavement pavement = pavements[i];
                // Entries go into a new list after Min and Max are set, so the result carries the
                // ranges whether Pavement is copied or shared; GeneratePavements keeps the
                // returned list.
                float p1a = pavement.Area / totalArea;
                pavement.Min = prevMax;
                pavement.Max = prevMax + p1a;
                prevMax = prevMax + p1a;
                output.Add(pavement);
            }
            return output;
        }

        /// <summary>
        /// vrací náhodný chodník dle jeho hodnoty pravděpodobnosti
        /// </summary>
        /// <param name="pavements">seznam chodníků</param>
        /// <returns></returns>
        public static Pavement GetRandomPropabilityPavement(List<Pavement> pavements)
        {
            // The float Random.Range includes 1, which falls in no half-open slice. That value,
            // and rounding gaps at the last Max, reach the logged fallback to the first pavement.
            float r = Random.Range(0, 1f);
            for (int i = 0; i < pavements.Count; i++)
            {
                // Example with slices 0 to 0.75 and 0.75 to 1: r = 0.4 picks the first pavement,
                // and r = 0.75 picks the second.
                if (r >= pavements[i].Min && r < pavements[i].Max)
                {
                    return pavements[i];
                }
            }
            Debug.LogError("Nenalezen pavement dle pravdepodobnosti.");
            return pavements[0];
        }

        /// <summary>
        /// Generuje heatmapu pro chodníkové systémy do textury.
        /// </summary>
        /// <param name="areas">seznam chodníkových systémů</param>
        /// <param name="scale">zmenšení textury</param>
        /// <returns></returns>
        public static Texture2D GenerateAreaHeatmap(List<PedestrianArea> areas, int scale)
        {
            if (areas == null || areas.Count == 0)
            {
                return null;
            }

            // The box starts from the first area's bounds, so Encapsulate grows from a real box
            // rather than from one at the origin.
            Bounds bounds = areas[0].Bounds;
            for (int i = 1; i < areas.Count; i++)
            {
                bounds.Encapsulate(areas[i].Bounds);
            }

            // A 20-unit margin is added on every side, and the offsets move the box minimum onto
            // that margin. Example: x from -50 to 50 at scale 2 gives xOffset 70 and width
            // ceil(100 + 40) * 2 = 280; point x -50 lands on pixel 40.
            float safeZone = 20;
            float xOffset = -bounds.min.x + safeZone;
            float zOffset = -bounds.min.z + safeZone;

            Texture2D texture = new Texture2D(
                (int)(Mathf.Ceil(bounds.size.x + safeZone * 2) * scale),
                (int)(Mathf.Ceil(bounds.size.z + safeZone * 2) * scale),
                TextureFormat.ARGB32,
                false);

            // The whole texture is filled black first, so only area points appear in color.
            for (int x = 0; x < texture.width; x++)
            {
                for (int y = 0; y < texture.height; y++)
                {
                    texture.SetPixel(x, y, Color.black);
                }
            }

            for (int i = 0; i < areas.Count; i++)
            {
                for (int j = 0; j < areas[i].Points.Count; j++)
                {
                    Vector3 point = areas[i].Points[j];
                    // Each point becomes one pixel: world X maps to texture x and world Z to
                    // texture y, and height is ignored. A later area overwrites an earlier one on
                    // a shared pixel.
                    texture.SetPixel(
                        (int)Mathf.Round((xOffset + point.x) * scale),
                        (int)Mathf.Round((zOffset + point.z) * scale),
                        areas[i].AreaColor);
                }
            }

            texture.Apply();
            return texture;
        }

        /// <summary>
        /// Generuje heatmapu a uloží ji do desktopu.
        /// </summary>
        /// <param name="areas">seznam chodníkových systémů</param>
        /// <param name="filename">název souboru bez koncovky</param>
        /// <param name="scale">zmenšení textury</param>
        /// <returns></returns>
        public static void GenerateAreaHeatmapAndSaveToDesktop(List<PedestrianArea> areas, string filename, int scale)
        {
            Texture2D texture = GenerateAreaHeatmap(areas, scale);
            if (texture != null)
            {
                string filepath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                // A separator is added only when the desktop path lacks one; filename "map"
                // becomes map.png directly inside the desktop folder.
                if (filepath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    filepath = filepath + filename + ".png";
                }
                else
                {
                    filepath = filepath + Path.DirectorySeparatorChar + filename + ".png";
                }
                // FileMode.Create replaces an existing file of the same name.
                using (var fileStream = File.Open(filepath, FileMode.Create))
                {
                    using (var binaryWritter = new BinaryWriter(fileStream))
                    {
                        byte[] bytes = texture.EncodeToPNG();
                        binaryWritter.Write(bytes);
                    }
                }
                // The texture exists only for encoding, so it is destroyed once the bytes are
                // written.
                Destroy(texture);
            }
        }

        public List<PedestrianArea> PedestrianAreas
        {
            get
            {
                return pedestrianAreas;
            }
            set
            {
                // The value must not be null, because its Count is read. Replacing the areas stops
                // any generation in progress and marks progress complete, and the counter restarts
                // at the points already held. The BSP tree is left unchanged, so callers rebuild
                // it themselves.
                pedestrianAreas = value;
                pointsGenerationEnabled = false;
                initProgress = 1;
                randomPointsCounter = 0;
                for (int i = 0; i < pedestrianAreas.Count; i++)
                {
                    randomPointsCounter += pedestrianAreas[i].Points.Count;
                }
                maxRandomPoints = randomPointsCounter;
            }
        }

        /// <summary>
        /// Vrací náhodného chodníkový systém.
        /// </summary>
        /// <returns></returns>
        public PedestrianArea GetRandomPedestrianArea()
        {
            // Every area has equal chance regardless of size; the int overload of Random.Range
            // excludes the upper bound, so the index stays valid.
            if (pedestrianAreas.Count == 0)
            {
                return null;
            }
            return pedestrianAreas[Random.Range(0, pedestrianAreas.Count)];
        }

        /// <summary>
        /// Načte chodníkový systém z xml souboru dle cesty.
        /// </summary>
        /// <param name="filepath">cesta k souboru</param>
        /// <returns></returns>
        public bool LoadFromFile(string filepath)
        {
            IPedestrianAreasLoader loader = new PedestrianAreasXMLLoader();
            // A null list means the loader failed, and in that case the current areas and tree are
            // left untouched.
            List<PedestrianArea> areas = loader.LoadPedestrianAreas(filepath);
            if (areas != null)
            {
                PedestrianAreas = areas;
                // Rebuilt here because the PedestrianAreas setter does not touch the tree.
                RebuildBSPSearchTree();
                return true;
            }
            else
            {
                if (Game.Console.Console.instace != null)
                    Game.Console.Console.instace.AppendText("error loading file " + filepath, Color.red);
                return false;
            }
        }

        /// <summary>
        /// Načte chodníkový systém z textového souboru dle cesty.
        /// </summary>
        /// <param name="assetPath">cesta k textovému souboru</param>
        /// <returns></returns>
        public bool LoadFromTextAsset(string assetPath)
        {
            // A matching preloaded path reuses the static list and tree by reference without
            // parsing again; GenerateAdditionalRandomPoints copies the areas before changing them.
            if (HasPreloadedAsset && PreloadedAsset == assetPath)
            {
                PedestrianAreas = PreloadedPedestrianAreas;
                rootBSPNode = PreloadedBSPNode;
                return true;
            }
            else
            {
                if (!(Resources.Load(assetPath, typeof(TextAsset)) is TextAsset asset))
                {
                    if (Game.Console.Console.instace != null)
                        Game.Console.Console.instace.AppendText("error loading text asset " + assetPath, Color.red);
                    return false;
                }
                string xmlText = asset.text;
                IPedestrianAreasLoader loader = new PedestrianAreasXMLLoader();
                List<PedestrianArea> areas = loader.LoadPedestrianAreasXml(xmlText);
                if (areas != null)
                {
                    PedestrianAreas = areas;
                    RebuildBSPSearchTree();
                    return true;
                }
                else
                {
                    if (Game.Console.Console.instace != null)
                        Game.Console.Console.instace.AppendText("error loading text asset " + assetPath, Color.red);
                    return false;
                }
            }
        }

        /// <summary>
        /// Hledá nejbližší bod v BSP stromě od pozice a nastaví referenci point na nalezený bod a referenci area na nalezený chodníkový systém.
        /// </summary>
        /// <param name="position">pozice od které hledáme nejblížší bod</param>
        /// <param name="point">referenční proměnná bodu XZ</param>
        /// <param name="area">referenční proměnná chodníkového systému</param>
        /// <returns>false: bod nebyl nalezen (BSP tree empty)</returns>
        public bool FindNearestArea(Vector3 position, out Vector3 point, out PedestrianArea area)
        {
            point = Vector3.zero;
            area = null;
            if (rootBSPNode == null)
            {
                return false;
            }
            // Only X and Z are searched, so the height of position does not matter, while the
            // returned point keeps its stored world height. The as cast also yields null when the
            // tree returns nothing.
            PedestrianAreaBSPPoint bspPoint = rootBSPNode.FindPoint(new Vector2(position.x, position.z)) as PedestrianAreaBSPPoint;
            if (bspPoint == null)
            {
                return false;
            }
            point = bspPoint.WorldPoint;
            area = bspPoint.PedestrianArea;
            return true;
        }

        public float InitProgress
        {
            get
            {
                return initProgress;
            }
        }

        /// <summary>
        /// Ulož heatmapu od textury pro chodníkové systém.
        /// </summary>
        /// <param name="filename">název souboru bez koncovky</param>
        /// <param name="scale">zmenšení textury</param>
        public void SaveHeatmapToDesktop(string filename, int scale)
        {
            GenerateAreaHeatmapAndSaveToDesktop(pedestrianAreas, filename, scale);
        }

        /// <summary>
        /// Generuje body pro chodníkové systémy vedle textové souboru
        /// </summary>
        /// <param name="numberOfPointsToGenerate"></param>
        public void GenerateAdditionalRandomPoints(int numberOfPointsToGenerate)
        {
            // Generation adds points and areas, so areas shared with the preloaded asset are first
            // copied for this controller, and the preloaded areas and tree stay as loaded.
            if (pedestrianAreas == PreloadedPedestrianAreas)
            {
                // Each copy gets its own point list. Until generation finishes and rebuilds the
                // tree, rootBSPNode still refers to the preloaded tree and its areas.
                pedestrianAreas = pedestrianAreas.ConvertAll(area => { PedestrianArea copy = new PedestrianArea(); copy.SetPoints(new List<Vector3>(area.Points), true); return copy; });
            }
            // The target counts from the current total. Example: with 500 points held, a request
            // for 200 stops generation at 700.
            maxRandomPoints = randomPointsCounter + numberOfPointsToGenerate;
            pointsGenerationEnabled = true;
        }

        #region MonoBehaviour
        void Awake()
        {
            pedestrianAreas = new List<PedestrianArea>();
            initProgress = 1;
            randomPointsCounter = 0;
            maxRandomPoints = 0;
            pointsGenerationEnabled = false;
            // loaderCanvas must be assigned before Awake runs; it stays hidden until a generation
            // batch runs.
            loaderCanvas.gameObject.SetActive(false);
        }

        void Update()
        {
            if (pointsGenerationEnabled && randomPointsCounter < maxRandomPoints)
            {
                loaderCanvas.gameObject.SetActive(true);
                GenerateRandomPoints();
                // The counter can overshoot the target by up to one batch, so progress is clamped.
                // Example: 650 of 700 shows Ceil(92.86) = 93%.
                initProgress = (float)randomPointsCounter / maxRandomPoints;
                if (initProgress > 1)
                {
                    initProgress = 1;
                }
                loaderText.text = "Generating Pedestrian Areas " + Mathf.Ceil(initProgress * 100) + "%";
                // On reaching the target, the loader is hidden, small areas are dropped and the
                // tree is rebuilt. AreasGenerated clears the flag, so this block runs only once
                // per request.
                if (initProgress >= 1)
                {
                    loaderCanvas.gameObject.SetActive(false);
                    AreasGenerated();
                    RebuildBSPSearchTree();
                }
            }

            if (DrawDebugPointsInEditor)
            {
                // Debug ticks are drawn only when running inside the editor on Windows or macOS.
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
                {
                    DrawDebugPoints();
                }
            }
        }
        #endregion

        /// <summary>
        /// Metoda se volá, když všechny body pro chodníkové systémy byly vygenerovány.
        /// </summary>
        void AreasGenerated()
        {
            pointsGenerationEnabled = false;
            List<PedestrianArea> newPedestrianAreas = new List<PedestrianArea>();
            int count = pedestrianAreas.Count;
            for (int i = 0; i < pedestrianAreas.Count; i++)
            {
                // Only areas whose CalculatedArea reaches MinSquareMetersArea survive, loaded
                // areas as well as generated ones. The log shows the kept count and, in
                // parentheses, the count before filtering.
                if (pedestrianAreas[i].CalculatedArea >= MinSquareMetersArea)
                {
                    newPedestrianAreas.Add(pedestrianAreas[i]);
                }
            }
            int countNew = newPedestrianAreas.Count;
            pedestrianAreas = newPedestrianAreas;
            Debug.Log("Areas: " + countNew + " (" + count + ")");
        }

        void GenerateRandomPoints()
        {
            // Each frame makes MaxRandomPointsPerFrame attempts. Attempts that return no point are
            // not retried, so a frame may add fewer points.
            for (int i = 0; i < MaxRandomPointsPerFrame; i++)
            {
                GenerateRandomPoint();
            }
        }

        void GenerateRandomPoint()
        {
            Pavement pavement;
            Vector3 randomPoint = GetRandomPavementPoint(out pavement);
            if (randomPoint != Vector3.zero)
            {
                randomPointsCounter++;
                AddRandomPoint(randomPoint, pavement);
            }
        }

        void AddRandomPoint(Vector3 point, Pavement pavement)
        {
            for (int i = 0; i < pedestrianAreas.Count; i++)
            {
                // The point joins the first area in list order whose PathExist accepts it; if none
                // does, it starts a new area of its own.
                if (pedestrianAreas[i].PathExist(point))
                {
                    pedestrianAreas[i].AddPoint(point);
                    return;
                }
            }
            PedestrianArea newArea = new PedestrianArea();
            newArea.AddPoint(point);
            pedestrianAreas.Add(newArea);
        }

        /// <summary>
        /// Metoda získá náhodný bod povrchu a jeho povrch (parametr pavement - out).
        /// </summary>
        /// <param name="pavement">sem se uloží pavement, na kterém je bod vygenerován.</param>
        /// <returns></returns>
        public Vector3 GetRandomPavementPoint(out Pavement pavement)
        {
            // The pavement list is built on first use. With no Walkable mesh objects it stays
            // empty, and each call then returns Vector3.zero with a default pavement, which
            // GenerateRandomPoint does not count.
            if (pavements == null)
            {
                GeneratePavements();
            }

            if (pavements.Count == 0)
            {
                pavement = default(Pavement);
                return Vector3.zero;
            }

            pavement = GetRandomPropabilityPavement(pavements);

            return pavement.GetRandomPoint();
        }

        void GeneratePavements()
        {
            // Only objects tagged Walkable that also carry a MeshRenderer become pavements, each
            // using the renderer's world-space bounds.
            GameObject[] pavementsGO = GameObject.FindGameObjectsWithTag("Walkable");
            pavements = new List<Pavement>();
            for (int i = 0; i < pavementsGO.Length; i++)
            {
                if (pavementsGO[i].GetComponent<MeshRenderer>() != null)
                {
                    Pavement pavement = new Pavement();
                    pavement.Bounds = pavementsGO[i].GetComponent<MeshRenderer>().bounds;
                    pavement.GameObject = pavementsGO[i];
                    pavements.Add(pavement);
                }
            }
            pavements = CalculatePavementsPropabilities(pavements);
        }

        void DrawDebugPoints()
        {
            // Each point is drawn as a 0.3-unit vertical tick in its area's color; Debug.DrawLine
            // lasts one frame, so Update redraws it every frame.
            Vector3 offset = UnityEngine.Vector3.up * 0.3f;
            for (int i = 0; i < pedestrianAreas.Count; i++)
            {
                for (int j = 0; j < pedestrianAreas[i].Points.Count; j++)
                {
                    Vector3 point = pedestrianAreas[i].Points[j];
                    Debug.DrawLine(point, point + offset, pedestrianAreas[i].AreaColor);
                }
            }
        }
        
        void RebuildBSPSearchTree()
        {
            rootBSPNode = BuildBSPSearchTree(pedestrianAreas);
        }
    }
}
