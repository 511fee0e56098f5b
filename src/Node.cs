/*
 * A Node is a 9 by 9 section of tiles with four pathfinder entry points at the middle of its
 * edges, each linked to the closest existing non-tile node. Initialize creates the entries and can
 * also instantiate and randomize the tiles. Randomize fills empty tiles by a weighted roll, and
 * SpreadResources then fills tiles still empty from the types of their neighbours.
 * SerializableNode flattens the grid to an array and rebuilds a Node from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Residuum.Structure;
using UnityEngine;

namespace Residuum
{
    public class Node : MonoBehaviour
    {
        public const int DefaultSize = 9;
        
        /// <summary>
        /// weight sets the chance in Randomize's first pass, and spreadWeight sets it when a
        /// neighbour of this type lets it spread.
        /// </summary>
        private class ResourceWeight
        {
            public Structure.Structure.Type type;
            public int weight;
            public int spreadWeight;
            public ResourceWeight(Structure.Structure.Type type, int weight, int spreadWeight)
            {
                this.type = type;
                this.weight = weight;
                this.spreadWeight = spreadWeight;
            }
        }

        [Serializable]
        public class SerializableNode
        {
            public Tile.SerializableTile[] tiles;

            /// <summary>
            /// Columns are concatenated in order, so the array reads tiles[0][0..], then
            /// tiles[1][0..], and so on.
            /// </summary>
            public SerializableNode(Node node)
            {
                var tilesList = new List<Tile.SerializableTile>();
                tilesList = node.tiles.Aggregate(tilesList, (current, tiles) =>
                    current.Concat(tiles.Select(tile => new Tile.SerializableTile(tile))).ToList());
                this.tiles = tilesList.ToArray();
            }

            public Node Deserialize()
            {
                // Drops the entries of sections built only to be captured and then destroyed (their
                // tiles no longer exist), so the sections already placed keep theirs.
                foreach (var pair in Factory.TilesWithStructures.Where(pair => pair.Key == null).ToList())
                    Factory.TilesWithStructures.Remove(pair.Key);
                // Tiles are spaced by the prefab's rendered size, and scale.x is used for both
                // axes, as in Initialize.
                var scale = Residuum.TilePrefab.GetComponent<Renderer>().bounds.size;
                var node = new GameObject("Node").AddComponent<Node>();
                // Only the entry nodes are built here, on the global graph; the tiles come from
                // the array below.
                node.Initialize(Pathfinder.GlobalGraph, false, false);
                node.tiles = new List<List<Tile>>();
                // size holds the largest x and y positions, and one column list is made for each x
                // from 0 to that maximum.
                var size = new Vector2(0, 0);
                foreach (var tile in tiles)
                {
                    if (tile.position[0] > size.x) size.x = tile.position[0];
                    if (tile.position[1] > size.y) size.y = tile.position[1];
                }
                while (node.tiles.Count <= size.x)
                    node.tiles.Add(new List<Tile>((int) size.y));
                
                foreach (var serializableTile in tiles)
                {
                    var tile = serializableTile.Deserialize(node);
                    tile.node = node;
                    // Each tile is appended to the column of its x, so a column keeps the order
                    // the tiles had in the array.
                    node.tiles[(int) tile.position.x].Add(tile);
                    var transform = tile.transform;
                    transform.parent = node.transform;
                    transform.localPosition = new Vector3(scale.x * tile.position.x, 0, scale.x * tile.position.y);
                    transform.localRotation = Quaternion.identity;
                }

                return node;
            }

            /// <summary>
            /// Builds and randomizes a throwaway Node on a new Pathfinder graph, captures it and
            /// destroys its GameObject, so only the serialized tiles remain.
            /// </summary>
            public static SerializableNode Random()
            {
                var node = new GameObject().AddComponent<Node>();
                node.Initialize(new Pathfinder.Graph());
                var snode = new SerializableNode(node);
                Destroy(node.gameObject);
                return snode;
            }
        }
        
        
        public List<List<Tile>> tiles;
        public Pathfinder.Graph graph;
        public Pathfinder.Graph.Node NorthNode;
        public Pathfinder.Graph.Node SouthNode;
        public Pathfinder.Graph.Node EastNode;
        public Pathfinder.Graph.Node WestNode;
        
        /// <summary>
        /// The first-pass weights add to 150, so Nothing has a 2/3 chance, Forest 20%, Water about
        /// 5%, and each ore 1 in 150. In the spread pass, Water at 200 is twice as likely as any
        /// other neighbouring type.
        /// </summary>
        private static readonly List<ResourceWeight> ResourceWeights = new List<ResourceWeight>
        {
            new ResourceWeight(Structure.Structure.Type.Nothing, weight: 100, spreadWeight: 100),
            new ResourceWeight(Structure.Structure.Type.Dirt, weight: 5, spreadWeight: 50),
            new ResourceWeight(Structure.Structure.Type.Forest, weight: 30, spreadWeight: 100),
            new ResourceWeight(Structure.Structure.Type.Water, weight: 8, spreadWeight: 200),
            new ResourceWeight(Structure.Structure.Type.Dust, weight: 2, spreadWeight: 50),
            new ResourceWeight(Structure.Structure.Type.Stone, weight: 1, spreadWeight: 50),
            new ResourceWeight(Structure.Structure.Type.Residuum, weight: 1, spreadWeight: 50),
            new ResourceWeight(Structure.Structure.Type.Iron, weight: 1, spreadWeight: 50),
            new ResourceWeight(Structure.Structure.Type.Gold, weight: 1, spreadWeight: 50),
            new ResourceWeight(Structure.Structure.Type.Lead, weight: 1, spreadWeight: 50)
        };
        
        /// <summary>
        /// Entry points sit at half and full section width from the node's position, and tile (i,
        /// j) is placed at local x = tileSize.x * i and z = tileSize.x * j.
        /// </summary>
        public void Initialize(Pathfinder.Graph graph, bool initTiles = true, bool doRandomize = true)
        {
            var tileSize = Residuum.TilePrefab.GetComponent<Renderer>().bounds.size;
            this.graph = graph;
            var position = transform.position;

            NorthNode = new Pathfinder.Graph.Node(new List<Pathfinder.Graph.Node>(), null, this.graph, new Vector3(position.x + (tileSize.x * DefaultSize / 2), position.y));
            NorthNode.AddNeighbor(Pathfinder.ClosestExistingNonTileNode(NorthNode));

            SouthNode = new Pathfinder.Graph.Node(new List<Pathfinder.Graph.Node>(), null, this.graph, new Vector3(position.x + (tileSize.x * DefaultSize / 2), position.y + (tileSize.y * DefaultSize)));
            SouthNode.AddNeighbor(Pathfinder.ClosestExistingNonTileNode(SouthNode));

            EastNode = new Pathfinder.Graph.Node(new List<Pathfinder.Graph.Node>(), null, this.graph, new Vector3(position.x + (tileSize.x * DefaultSize), position.y + tileSize.y * DefaultSize / 2));
            EastNode.AddNeighbor(Pathfinder.ClosestExistingNonTileNode(EastNode));

            WestNode = new Pathfinder.Graph.Node(new List<Pathfinder.Graph.Node>(), null, this.graph, new Vector3(position.x, position.y + tileSize.y * DefaultSize / 2));
            WestNode.AddNeighbor(Pathfinder.ClosestExistingNonTileNode(WestNode));
            if (initTiles)
            {
                tiles = new List<List<Tile>>();
                for (var i = 0; i < DefaultSize; i++)
                {
                    var tileRow = new List<Tile>();
                    tiles.Add(tileRow);
                    for (var j = 0; j < DefaultSize; j++)
                    {
                        var tile = Instantiate(Residuum.TilePrefab).GetComponent<Tile>();
                        tile.Initialize(this, new Vector2(i, j), Structure.Structure.Type.Nothing);
                        tileRow.Add(tile);
                        var transform = tile.transform;
                        transform.parent = gameObject.transform;
                        transform.localPosition = new Vector3(tileSize.x * i, 0, tileSize.x * j);
                        transform.localRotation = Quaternion.identity;
                    }
                }
            }

            if (doRandomize) Randomize();
        }
        
        /// <summary>
        /// Only tiles still Nothing are rolled. The roll lies in [0, 150), and weights are
        /// subtracted in list order until it goes negative. For example, 120 leaves 20 after
        /// Nothing, 15 after Dirt and -15 after Forest, so the tile becomes Forest.
        /// </summary>
        public void Randomize(bool doSpread = true)
        {
            var randomGenerator = new System.Random();
            for (var i = 0; i < DefaultSize; i++)
            {
                for (var j = 0; j < DefaultSize; j++)
                {
                    if (tiles[i][j].StructureType != Structure.Structure.Type.Nothing) continue;
                    var roll = randomGenerator.Next(0, ResourceWeights.Sum(weight => weight.weight));
                    // The subtraction happens inside the filter, and FirstOrDefault stops at the
                    // first match, so the roll is reduced only up to the chosen entry.
                    tiles[i][j].StructureType = ResourceWeights.Where(resourceWeight => (roll -= resourceWeight.weight) < 0).Select(resourceWeight => resourceWeight.type).FirstOrDefault();
                }
            }
            if (doSpread) SpreadResources();
        }

        /// <summary>
        /// Tiles are visited in order and change in place, so a tile filled earlier in the pass
        /// already counts as a neighbour for later ones. Indices are clamped at the edges, so a
        /// border tile also sees itself, which is Nothing, and Nothing is then always in its pool.
        /// </summary>
        public void SpreadResources()
        {
            var randomGenerator = new System.Random();
            for (var i = 0; i < tiles.Count; i++)
            {
                for (var j = 0; j < tiles[0].Count; j++)
                {
                    var tile = tiles[i][j];
                    if (tile.StructureType != Structure.Structure.Type.Nothing) continue;
                    var resourcePool = new Dictionary<Structure.Structure.Type, int>();
                    foreach (var resourceWeight in ResourceWeights)
                    {
                        if (tiles[Math.Max(i - 1, 0)][j].StructureType == resourceWeight.type ||
                            tiles[Math.Min(i + 1, tiles.Count - 1)][j].StructureType == resourceWeight.type ||
                            tiles[i][Math.Max(j - 1, 0)].StructureType == resourceWeight.type ||
                            tiles[i][Math.Min(j + 1, tiles[0].Count - 1)].StructureType == resourceWeight.type)
                        {
                            resourcePool.Add(resourceWeight.type, resourceWeight.spreadWeight);
                        }
                    }
                    // With neighbours Water and Forest and an empty border, the pool is Nothing
                    // 100, Forest 100 and Water 200, so Water wins half the time.
                    var roll = randomGenerator.Next(0, resourcePool.Values.Sum());
                    tile.StructureType = resourcePool.Where(resource => (roll -= resource.Value) < 0).Select(resource => resource.Key).FirstOrDefault();
                }
            }
        }
    }
}
