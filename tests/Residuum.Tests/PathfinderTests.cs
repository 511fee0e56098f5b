/*
 * Checks Pathfinder.Path on small hand-built 3 x 3 grids: a costly building in the middle makes
 * the path go around it, an empty middle is crossed in a straight line, and two grids with no link
 * between them give an empty path.
 */
using System.Linq;
using Residuum.Structure;
using UnityEngine;
using Xunit;
using static Residuum.Pathfinder;

namespace Residuum.Tests
{
    public class PathfinderTests
    {
        /// <summary>A 3 x 3 grid of tiles linked the way Tile.Initialize links them.</summary>
        private static Graph.Node[,] Grid(Graph graph, Structure.Structure.Type middle)
        {
            // Resets the factory's dictionaries before any tile's StructureType is set below.
            Factory.ReloadDictionaries();
            var nodes = new Graph.Node[3, 3];
            for (var x = 0; x < 3; x++)
            for (var y = 0; y < 3; y++)
            {
                // Rows are built with x outermost, so the nodes at (x-1, y) and (x, y-1) already
                // exist whenever (x, y) is made.
                var tile = new GameObject("Tile").AddComponent<Tile>();
                tile.position = new Vector2(x, y);
                tile.StructureType = x == 1 && y == 1 ? middle : Structure.Structure.Type.Nothing;
                // Only the left and lower neighbours that lie inside the grid are passed, so each
                // edge is declared once and there are no diagonals; (0, 0) gets none.
                var neighbours = new[] { (x - 1, y), (x, y - 1) }.Where(p => p.Item1 >= 0 && p.Item2 >= 0).Select(p => nodes[p.Item1, p.Item2]);
                nodes[x, y] = new Graph.Node(neighbours, tile, graph, new Vector3(x, 0, y));
            }
            return nodes;
        }

        [Fact]
        public void PathGoesRoundABuildingButThroughAnEmptyTile()
        {
            // With a DirtHut in the middle, crossing it would cost 10000, so the path from (0, 1)
            // to (2, 1) goes round: (0, 1), (0, 2), (1, 2), (2, 2), (2, 1) or the same loop below,
            // 5 nodes in all.
            var blocked = Grid(new Graph(), Structure.Structure.Type.DirtHut);
            var around = Path(blocked[0, 1], blocked[2, 1]);
            Assert.DoesNotContain(blocked[1, 1], around);
            Assert.Equal(5, around.Count);

            var open = Grid(new Graph(), Structure.Structure.Type.Nothing);
            // With the middle empty, the straight 3-node path is taken, and the list runs from the
            // goal back to the start.
            Assert.Equal(new[] { open[2, 1], open[1, 1], open[0, 1] }, Path(open[0, 1], open[2, 1]));
            // No edge links two separate grids: no path.
            Assert.Empty(Path(open[0, 1], blocked[0, 0]));
        }
    }
}
