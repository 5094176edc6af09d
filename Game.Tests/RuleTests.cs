using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests {

	[Fact]
	public void LayoutParserReadsTheShippedLevels() {
		Host.Reset();
		PuzzlePack pack = LayoutParser.ParseAllPuzzles("Data/puzzles");
		Assert.Equal(16, pack.Puzzles.Count);
		Assert.Equal(3, pack.Puzzles[0].TargetMoves);
		Assert.Equal(BlockType.Red, pack.Puzzles[0].Grid[0, 0]);
		Assert.Empty(Host.errors);
	}
}
