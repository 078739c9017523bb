/*
 * Holds a piece's color, its block points, maxX and maxY, and an x, y pair that starts at -1.
 */
using System.Collections.Generic;

class Piece{
    public string color;
    public List<Point> blocks;
    public int maxX;
    public int maxY;

    public int x = -1;
    public int y = -1;
}
