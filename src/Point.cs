/// <summary>
/// A pair of public integer coordinates, x and y.
/// </summary>
class Point{
    public int x;
    public int y;
}
