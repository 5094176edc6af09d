using System.Collections.Generic;

/// <summary>
/// Represents a group of puzzles.
/// </summary>
public class PuzzlePack
{
	/// <summary>
	/// Initializes a new instance of the <see cref="PuzzlePack"/> class.
	/// </summary>
	public PuzzlePack()
	{
		//Initialize the list
		Puzzles = new List<Puzzle>();
	}

	/// <summary>
	/// Gets or sets the List<Puzzle> of Puzzles available.
	/// </summary>
	public List<Puzzle> Puzzles
	{
		get;
		private set;
	}

	/// <summary>
	/// Adds the list of Levels to the current list of Puzzles.
	/// </summary>
	/// <param name="levels">The levels.</param>
	public void AddLevel(List<Puzzle> levels)
	{
		Puzzles.AddRange(levels);
	}
}
