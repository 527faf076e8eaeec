/*
 * Mutable row and column pair that identifies a board cell by grid index.
 */
namespace AbyssMatchFever.Engine.GameBoard
{
    public struct TilePosition
    {
        public TilePosition(int row, int col)
        {
            Row = row;
            Col = col;
        }

        public int Row { get; set; }
        public int Col { get; set; }
    }
}
