/*
 * Checks that the pathfinding controller finds shortest grid paths around walls and returns
 * nothing for walled or unreachable targets.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using WithFarseer.Controllers;
using Xunit;

namespace WithFarseer.Tests
{
    [Collection("game")]
    public class PathfindingTests
    {
        // A 10x6-cell level (the textures come from the running game) holding the given 90-pixel wall cells.
        private static PathfindingController Grid(params Point[] walls)
        {
            World world = new World(Vector2.Zero);
            Level level = new Level(world, 0);
            // 900 by 540 pixels gives 10 columns and 6 rows at 90 pixels per cell.
            level.maximumVector = new Vector2(900, 540);
            foreach (Point cell in walls)
            {
                level.walls.Add(new Wall(new Vector2(cell.X * 90, cell.Y * 90), "wall_l"));
            }
            return new PathfindingController(world, level);
        }

        /// <summary>
        /// Taking the shared fixture makes xUnit start the game before any level loads textures.
        /// </summary>
        public PathfindingTests(GameDriver game)
        {
        }

        [Fact]
        public void APathGoesAroundAWallByTheShortestWay()
        {
            // A wall across column 4, rows 0 to 3: from (2,1) to (6,1) the way is down to row 4 and back.
            PathfindingController grid = Grid(new Point(4, 0), new Point(4, 1), new Point(4, 2), new Point(4, 3));
            List<Vector2> path = grid.FindPath(new Point(2, 1), new Point(6, 1));
            Assert.Equal(new Vector2(180, 90), path[0]);
            Assert.Equal(new Vector2(540, 90), path[path.Count - 1]);
            // Shortest detour: (2,1) to (4,4) is 5 steps and (4,4) to (6,1) another 5, so 10 steps
            // give 11 points.
            Assert.Equal(11, path.Count);
            Assert.Contains(new Vector2(360, 360), path);
            for (int i = 1; i < path.Count; i++)
            {
                Assert.Equal(90, Vector2.Distance(path[i - 1], path[i]));
                // Points are cell corners in pixels, so adding 45 samples each cell's centre.
                Assert.False(grid.getOccupied((int)path[i].X + 45, (int)path[i].Y + 45));
            }
        }

        [Fact]
        public void ThereIsNoPathIntoAClosedAreaOrOutOfTheLevel()
        {
            PathfindingController grid = Grid(new Point(7, 1), new Point(8, 1), new Point(9, 1), new Point(7, 2), new Point(7, 3), new Point(8, 3), new Point(9, 3));
            // Cells (8,2) and (9,2) are closed in by walls and the level's right edge.
            Assert.Empty(grid.FindPath(new Point(1, 1), new Point(8, 2)));
            Assert.Empty(grid.FindPath(new Point(1, 1), new Point(8, 1)));
            // x 950 lies past the 900-pixel edge yet counts as occupied.
            Assert.True(grid.getOccupied(950, 100));
            Assert.Equal(10, grid.gridwidth);
        }
    }
}
