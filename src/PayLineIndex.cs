// A cell: x = reel, y = row.
public struct PayLineIndex
{
    public int x, y;
    public PayLineIndex(int x, int y) { this.x = x; this.y = y; }
}
