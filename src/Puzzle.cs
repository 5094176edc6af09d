/// <summary>
/// Represents a successful parse of a Puzzle Level.
/// </summary>
public class Puzzle
{
	/// <summary>
	/// Initializes a new instance of the <see cref="Puzzle"/> class.
	/// </summary>
	/// <param name="grid">The parsed grid.</param>
	/// <param name="targetMoves">The target move limit.</param>
	public Puzzle(BlockType[,] grid, int targetMoves)
	{
		Grid = grid;
		TargetMoves = targetMoves;
	}

	/// <summary>
	/// Gets the grid.
	/// </summary>
	public BlockType[,] Grid
	{
		get;
		private set;
	}

	/// <summary>
	/// Gets the target move limit.
	/// </summary>
	public int TargetMoves
	{
		get;
		private set;
	}

	//Constants for grid_size
	public const int RowCount = 9;
	public const int ColumnCount = 6;
}
