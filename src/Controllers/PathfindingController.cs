/*
 * Splits the level into 90-pixel cells up to maximumVector and marks as blocked those before
 * minimumVector and those under walls, stores and obstacles. It then links each cell to its four
 * neighbours once and answers path queries with A*. getOccupied tests a pixel, while FindPath
 * takes cell coordinates and returns pixels. The search keeps its parents, costs and list flags on
 * the shared cells, so FindPath resets them on each call, and two searches cannot run at once on
 * one controller.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using WithFarseer.Obstacles;

namespace WithFarseer.Controllers
{
    // Finds four-way paths over the level's grid of 90-pixel cells, around its walls, stores and obstacles, with A*.
    public class PathfindingController
    {
        private const int CELL_SIZE = 90;

        private Level level;
        private Grid[,] grid;

        // Size of the grid, in cells.
        public int gridwidth;
        public int gridheight;

        public PathfindingController(World world, Level level)
        {
            this.level = level;
            // Rounds up so a part cell at the far edge still gets a column: a maximumVector.X of
            // 1000 gives 1000 / 90 = 11.1, so 12 columns.
            gridwidth = (int)Math.Ceiling(level.maximumVector.X / CELL_SIZE);
            gridheight = (int)Math.Ceiling(level.maximumVector.Y / CELL_SIZE);
            grid = new Grid[gridwidth, gridheight];
            for (int x = 0; x < gridwidth; x++)
            {
                for (int y = 0; y < gridheight; y++)
                {
                    grid[x, y] = new Grid();
                    grid[x, y].position = new Point(x, y);
                    // A cell is blocked when its top-left corner lies before the level's minimum:
                    // with minimumVector.X of 100, columns 0 and 1 (starting at 0 and 90) are
                    // blocked, though column 1 reaches into the level, and column 2 at 180 stays
                    // free.
                    grid[x, y].occupied = x * CELL_SIZE < level.minimumVector.X || y * CELL_SIZE < level.minimumVector.Y;
                }
            }

            foreach (Wall wall in level.walls)
            {
                Occupy(wall);
            }
            foreach (Store store in level.stores)
            {
                Occupy(store);
            }
            foreach (Obstacle obstacle in level.obstacles)
            {
                Occupy(obstacle);
            }

            //neighbors: left, up, right, down
            foreach (Grid node in grid)
            {
                Point p = node.position;
                // Cell gives null past the grid's edge, so border cells hold null neighbours that
                // FindPath skips.
                node.neighbors = new Grid[] { Cell(p.X - 1, p.Y), Cell(p.X, p.Y - 1), Cell(p.X + 1, p.Y), Cell(p.X, p.Y + 1) };
            }
        }

        // Marks every cell that the object's image covers.
        private void Occupy(GameObject o)
        {
            // The -1 keeps an object ending exactly on a cell border from claiming the next cell:
            // one at x 90 and 90 wide covers only column 1, since (90 + 90 - 1) / 90 = 1.
            for (int x = (int)o.Position.X / CELL_SIZE; x <= (int)(o.Position.X + o.oWidth - 1) / CELL_SIZE; x++)
            {
                for (int y = (int)o.Position.Y / CELL_SIZE; y <= (int)(o.Position.Y + o.oHeight - 1) / CELL_SIZE; y++)
                {
                    // Parts of an object beyond the grid are skipped instead of indexing outside
                    // the array.
                    if (Cell(x, y) != null)
                    {
                        grid[x, y].occupied = true;
                    }
                }
            }
        }

        private Grid Cell(int x, int y)
        {
            if (x < 0 || y < 0 || x >= gridwidth || y >= gridheight)
            {
                return null;
            }
            return grid[x, y];
        }

        /// <summary>
        /// Whether the cell holding the world pixel (x, y) is blocked, or outside the level.
        /// </summary>
        public bool getOccupied(int x, int y)
        {
            // Checking against the level's pixel bounds first keeps the division inside the grid:
            // x 200, y 95 reads cell (2, 1).
            if (x < level.minimumVector.X || y < level.minimumVector.Y || x >= level.maximumVector.X || y >= level.maximumVector.Y)
            {
                return true;
            }
            return grid[x / CELL_SIZE, y / CELL_SIZE].occupied;
        }

        /// <summary>
        /// A shortest four-way path between two cells (given as pixel / 90) through free cells, start and goal included,
        /// as each cell's top-left pixel; empty where there is none. The start cell may be blocked: it is where one stands.
        /// </summary>
        public List<Vector2> FindPath(Point start, Point goal)
        {
            List<Vector2> path = new List<Vector2>();
            Grid first = Cell(start.X, start.Y);
            Grid last = Cell(goal.X, goal.Y);
            // Only the goal's occupancy is tested; a start or goal outside the grid gives an empty
            // path.
            if (first == null || last == null || last.occupied)
            {
                return path;
            }

            foreach (Grid node in grid)
            {
                node.parent = null;
                node.inOlist = false;
                node.inClist = false;
            }
            List<Grid> open = new List<Grid>();
            first.distTraveled = 0;
            // Manhattan distance matches four-way moves that each cost 1, so it never
            // overestimates.
            first.distToGoal = Math.Abs(goal.X - start.X) + Math.Abs(goal.Y - start.Y);
            first.inOlist = true;
            open.Add(first);

            while (open.Count > 0)
            {
                // A linear scan for the lowest travelled-plus-remaining cost; on a tie the
                // earliest entry in the open list wins.
                Grid current = open[0];
                foreach (Grid node in open)
                {
                    if (node.distTraveled + node.distToGoal < current.distTraveled + current.distToGoal)
                    {
                        current = node;
                    }
                }
                if (current == last)
                {
                    // Follows parents back from the goal, inserting at the front so the start
                    // comes first; when start and goal are the same cell the path has one point.
                    for (Grid node = last; node != null; node = node.parent)
                    {
                        path.Insert(0, new Vector2(node.position.X * CELL_SIZE, node.position.Y * CELL_SIZE));
                    }
                    return path;
                }
                open.Remove(current);
                current.inOlist = false;
                current.inClist = true;

                foreach (Grid next in current.neighbors)
                {
                    // A neighbour already in the open list is only re-parented when this route is
                    // strictly shorter.
                    if (next == null || next.occupied || next.inClist || (next.inOlist && next.distTraveled <= current.distTraveled + 1))
                    {
                        continue;
                    }
                    next.parent = current;
                    next.distTraveled = current.distTraveled + 1;
                    next.distToGoal = Math.Abs(goal.X - next.position.X) + Math.Abs(goal.Y - next.position.Y);
                    if (!next.inOlist)
                    {
                        next.inOlist = true;
                        open.Add(next);
                    }
                }
            }
            // The open list ran out without reaching the goal, so the path stays empty.
            return path;
        }
    }
}
