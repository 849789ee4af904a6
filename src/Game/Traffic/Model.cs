/*
 * Bundles everything a traffic scene holds: the graph plus lists of triggers, lights controllers,
 * mission points and cars. Each Add method assigns a max-plus-one id when the item's Id is -1 and
 * then appends the item. Each Remove method only drops the list entry, except RemoveCar, which
 * also clears the car from every edge's blocker and arriving entries. Adding a car also points the
 * car back to this model through TrafficModel.
 */
using System;
using System.Collections.Generic;

namespace Game.Traffic {
    [Serializable]
    public class Model {
        private Graph graph;

        // trigger mission module
        private List<Trigger> triggers;

        private List<LightsController> lightsControllers;

        private List<MissionPoint> missionPoints;

        // cars
        private List<CarProxy> cars;

        public Model(Graph graph) {
            this.graph = graph;

            cars = new List<CarProxy>();
            triggers = new List<Trigger>();
            lightsControllers = new List<LightsController>();
            missionPoints = new List<MissionPoint>();
        }

        public Model() {
            // The parameterless constructor creates an empty graph, so Graph is non-null unless it
            // is replaced through its setter.
            graph = new Graph();

            cars = new List<CarProxy>();
            triggers = new List<Trigger>();
            lightsControllers = new List<LightsController>();
            missionPoints = new List<MissionPoint>();
        }

        public int GenerateMissionPointId() {
            // Same scheme as the graph's id generators: an empty list gives 0, ids 2 and 5 give 6,
            // and gaps are never filled.
            int maxId = -1;

            for (int i = 0; i < missionPoints.Count; i++) {
                if (missionPoints[i].Id > maxId)
                    maxId = missionPoints[i].Id;
            }

            return maxId + 1;
        }

        public int GenerateTriggerId() {
            int maxId = -1;

            for (int i = 0; i < triggers.Count; i++) {
                if (triggers[i].Id > maxId)
                    maxId = triggers[i].Id;
            }

            return maxId + 1;
        }

        public int GenerateCarId() {
            int maxId = -1;

            for (int i = 0; i < cars.Count; i++) {
                if (cars[i].Id > maxId)
                    maxId = cars[i].Id;
            }

            return maxId + 1;
        }

        public int GenerateLightsControllerId() {
            int maxId = -1;

            for (int i = 0; i < lightsControllers.Count; i++) {
                if (lightsControllers[i].Id > maxId)
                    maxId = lightsControllers[i].Id;
            }

            return maxId + 1;
        }

        public void AddLightsController(LightsController lightsController) {
            if (lightsController.Id == -1)
                lightsController.Id = GenerateLightsControllerId();

            lightsControllers.Add(lightsController);
        }

        public void RemoveLightsController (LightsController lightsController) {
            lightsControllers.Remove(lightsController);
        }

        public void AddMissionPoint (MissionPoint missionPoint) {
            if (missionPoint.Id == -1)
                missionPoint.Id = GenerateMissionPointId();

            missionPoints.Add(missionPoint);
        }

        public void RemoveMissionPoint (MissionPoint missionPoint) {
            missionPoints.Remove(missionPoint);
        }

        public void AddTrigger(Trigger trigger) {
            if (trigger.Id == -1)
                trigger.Id = GenerateTriggerId();

            triggers.Add(trigger);
        }

        public void RemoveTrigger(Trigger trigger) {
            triggers.Remove(trigger);
        }

        public void AddCar(CarProxy car) {
            if (car.Id == -1)
                car.Id = GenerateCarId();

            // The back reference is set even when the car already had an id.
            car.TrafficModel = this;

            cars.Add(car);
        }

        public void ReleaseCarFromEdges(CarProxy car) {
            // Makes two full passes over every edge of the graph, one per kind of reference,
            // whichever edges the car actually touched.
            for (int i = 0; i < graph.Edges.Count; i++) {
                graph.Edges[i].RemoveBlocker(car);
            }

            for (int i = 0; i < graph.Edges.Count; i++) {
                graph.Edges[i].RemoveArrivingCar(car);
            }
        }

        public void RemoveCar(CarProxy car) {
            // The car leaves the list before its edge references are cleared. Both steps run on
            // every call, even if the car was not in the list.
            cars.Remove(car);

            // releases the car from the blocker and arriving lists of all edges
            ReleaseCarFromEdges(car);
        }

        public void ResetAllCarsPaths() {
            for (int i = 0; i < cars.Count; i++) {
                // Sets every car's Path to null; nothing here computes a new one.
                cars[i].Path = null;
            }
        }

        public Graph Graph {
            get { return graph; }
            set { graph = value; }
        }

        public List<MissionPoint> MissionPoints {
            get { return missionPoints; }
            set { missionPoints = value; }
        }

        public List<LightsController> LightsControllers {
            get { return lightsControllers; }
            set { lightsControllers = value; }
        }

        public List<Trigger> Triggers {
            get { return triggers; }
            set { triggers = value; }
        }

        public List<CarProxy> Cars {
            get { return cars; }
            set { cars = value; }
        }
    }
}
