/*
 * Represents a graph vertex with a position and two lists of edges: those leaving it and those
 * arriving at it. Moving the node calls NodePositionsUpdated on every listed edge, so cached
 * lengths and curve end points follow the new position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Traffic {
    [Serializable]
    public class Node {
        // identification
        protected int id;

        // position
        protected Vector3 position;

        // edges
        protected List<Edge> startingEdges;
        protected List<Edge> endingEdges;

        public Node() {
            position = Vector3.zero;

            startingEdges = new List<Edge>();
            endingEdges = new List<Edge>();

            // -1 marks an id still to be assigned; Graph.AddNode replaces it.
            id = -1;
        }

        public Node(Vector3 position) {
            this.position = position;

            startingEdges = new List<Edge>();
            endingEdges = new List<Edge>();

            id = -1;
        }

        public int Id {
            get { return id; }
            set { id = value; }
        }

        public virtual Vector3 Position { 
            get { return position; }
            set { 
                position = value;

                // Only edges registered through AddStartingEdge or AddEndingEdge are notified. The
                // field is assigned before the loops, so edges read the new position.
                for (int i = 0; i < startingEdges.Count; i++)
                    startingEdges[i].NodePositionsUpdated();

                for (int i = 0; i < endingEdges.Count; i++)
                    endingEdges[i].NodePositionsUpdated();
            }
        }

        /// <summary>
        /// The list itself is returned, so callers can change it directly.
        /// </summary>
        public virtual List<Edge> StartingEdges {
            get { return startingEdges; }
        }

        public virtual List<Edge> EndingEdges {
            get { return endingEdges; }
        }

        public virtual void AddStartingEdge(Edge edge) {
            startingEdges.Add(edge);
        }

        public virtual void RemoveStartingEdge(Edge edge) {
            startingEdges.Remove(edge);
        }

        public virtual void AddEndingEdge(Edge edge) {
            endingEdges.Add(edge);
        }

        public virtual void RemoveEndingEdge(Edge edge) {
            endingEdges.Remove(edge);
        }
    }
}
