/*
 * Finds routes over a graph of nodes joined by two-way weighted edges, using an A*-style search.
 * Nodes register themselves in their Graph when built. A node may stand on a Tile, which supplies
 * its position and the cost of entering it. Path records its progress as Parent links and G scores
 * written onto the nodes themselves, so that state stays on the nodes between searches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Residuum.Structure.Resource;
using UnityEngine;

namespace Residuum {
    public static class Pathfinder {
        public class Graph {
            public List<Node> Nodes;

            public Graph() {
                Nodes = new List<Node>();
            }
            
            public class Node {
                public readonly List<Edge> Edges;
                public readonly Graph Graph;


                [CanBeNull] public readonly Tile Tile;
                [CanBeNull] public Node Parent;

                private Vector3 _position;
                private float _g = -1;

                /// <summary>
                /// Each neighbor is linked both ways with the same weight, and the node adds itself
                /// to graph.Nodes, so searches can reach it as soon as it exists.
                /// </summary>
                public Node(IEnumerable<Node> neighbors, [CanBeNull] Tile tile, Graph graph, Vector3 position, float weight = 1) {
                    Edges = new List<Edge>();

                    foreach (var node in neighbors) {
                        AddNeighbor(node, weight);
                    }

                    Tile         = tile;
                    Graph        = graph;

                    Graph.Nodes.Add(this);

                    Position = position;
                }

                public Vector3 Position { get 
                    => Tile != null ? Tile.transform.position : _position; 
                    set => _position = value;
                }


                public void AddNeighbor(Node neighbor, float weight = 1) {
                    Edges.Add(new Edge(this, neighbor, weight));
                    neighbor.Edges.Add(new Edge(neighbor, this, weight));
                }

                /// <summary>
                /// An unset score (_g starts at -1) falls back to G2, which counts hops up the
                /// Parent chain. For example, a node whose parent has no parent gives 1.
                /// </summary>
                public float G {
                    get => _g >= 0 ? _g : G2();
                    set => _g = value;
                }

                private float G2(float output = 0) => Parent?.G2(output + 1) ?? output;
            }

            public class Edge {
                public readonly Node Start;
                public readonly Node End;

                private readonly float _weight;

                public Edge(Node start, Node end, float weight) {
                    Start   = start;
                    End     = end;
                    _weight = weight;
                }

                /// <summary>
                /// Cost depends only on the tile being entered: no tile or an empty tile keeps the
                /// base weight, water costs 100, a resource costs double, and any other structure
                /// costs 10000.
                /// </summary>
                public float Weight {
                    get {
                        if (End.Tile == null) return _weight;
                        switch (End.Tile.StructureType) {
                            case Structure.Structure.Type.Nothing:
                                return _weight;
                            case Structure.Structure.Type.Water:
                                return 100;
                            default:
                                return End.Tile.structure is Resource ? _weight * 2 : 10000;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Manhattan distance between tile positions, with tileless nodes taken as sitting at zero,
        /// scaled up slightly. With Path's arguments (1, 1, 18), a 3 by 4 offset gives 7 × (1 +
        /// 1/18) ≈ 7.39.
        /// </summary>
        public static float Heuristic(Graph.Node start, Graph.Node end, float averageStepCost, float minimumStepCost, float expectedMaximumPathLength) {
            var startPosition = start.Tile != null ? start.Tile.position : Vector2.zero;
            var endPosition = end.Tile != null ? end.Tile.position : Vector2.zero;
            var effectiveMinimumStepCost = minimumStepCost / expectedMaximumPathLength;

            return averageStepCost * (Math.Abs(startPosition.x - endPosition.x) + Math.Abs(startPosition.y - endPosition.y)) * (1f + effectiveMinimumStepCost);
        }

        public static Graph GlobalGraph = new Graph();
        /// <summary>
        /// Declared after GlobalGraph, so that graph already exists when this node registers in it.
        /// It has no neighbors, so its weight adds no edges.
        /// </summary>
        public static Graph.Node OriginNode = new Graph.Node(new List<Graph.Node>(), null, GlobalGraph, Vector3.zero, 100f);
        
        /// <summary>
        /// Where is evaluated lazily, so each candidate is compared against the current best. The
        /// result is the nearest tileless node strictly closer than OriginNode, otherwise
        /// OriginNode itself.
        /// </summary>
        public static Graph.Node ClosestExistingNonTileNode(Graph.Node node) {
            var output = OriginNode;
            
            foreach (var item in
                node.Graph.Nodes.Where(compare => !compare.Tile).Where(compare => Vector3.Distance(compare.Position, node.Position) < Vector3.Distance(output.Position, node.Position))) {
                output = item;
            }

            return output;
        }
        
        /// <summary>
        /// Returns nodes from end back to start, or an empty list when the end cannot be reached
        /// from the start.
        /// </summary>
        public static List<Graph.Node> Path(Graph.Node start, Graph.Node end) {
            start.Parent = null;


            // Maps each discovered node to G plus heuristic. GetMin scans it linearly for the
            // lowest value.
            var open = new Dictionary<Graph.Node, float> {
                {start, 0}
            };

            Graph.Node GetMin() {
                return open.Aggregate((y, z) => y.Value < z.Value ? y : z).Key;
            }

            var closed = new List<Graph.Node>();
            
            // False only when both ends sit on tiles whose node values are the same; it feeds the
            // penalty below.
            var canCollide = start.Tile == null || end.Tile == null || start.Tile.node != end.Tile.node;
            
            List<Graph.Node> reversePath;

            void RecursiveBuild(Graph.Node toAdd) {
                while (true) {
                    reversePath.Add(toAdd);

                    if (toAdd.Parent == null) break;

                    toAdd = toAdd.Parent;
                }
            }

            // Stops when the cheapest open node is end, which leaves end in open, or when open
            // empties because end was never reached.
            while (open.Count > 0 && GetMin() != end) {
                var curr = GetMin();


                open.Remove(curr);
                closed.Add(curr);


                foreach (var edge in curr.Edges) {
                    var score = curr.G + edge.Weight;
                    
                    // && binds tighter than ||, so 10000 is added whenever the edge enters a
                    // tileless node, and also when it leaves one while canCollide is false.
                    if (!canCollide && edge.Start.Tile == null || edge.End.Tile == null) score += 10000;

                    // A cheaper route to an already seen node drops it from open or closed, so the
                    // block below rescores it and points its Parent at curr.
                    if (open.ContainsKey(edge.End) && score < edge.End.G) open.Remove(edge.End);
                    if (closed.Contains(edge.End)  && score < edge.End.G) closed.Remove(edge.End);

                    if (!open.ContainsKey(edge.End) && !closed.Contains(edge.End)) {
                        edge.End.G = score;

                        open.Add(edge.End, edge.End.G + Heuristic(edge.End, end, 1, 1, 18));
                        edge.End.Parent = curr;
                    }
                }
            }

            reversePath = new List<Graph.Node>();

            if (open.Count == 0) return reversePath;
            RecursiveBuild(end);

            return reversePath;
        }
    }
}
