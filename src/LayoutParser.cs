using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Static Class for parsing the BLOX levels from XML.
/// </summary>
public static class LayoutParser
{
	/// <summary>
	/// The local path inside of resources where the puzzle files will be stored.
	/// </summary>
	private static string m_puzzleLocalPath = "Data/puzzles";

	/// <summary>
	/// Parses all levels contained within the level XML resource at the specified resourcePath.
	/// </summary>
	/// <param name="resourcePath">The path of the level XML inside of resources.</param>
	public static PuzzlePack ParseAllPuzzles(string resourcePath)
	{
		//Attempt to parse the given level string, on success, will return a new puzzle level,
		//For all previous exceptions, will return null.
		try
		{
			TextAsset puzzleData = (TextAsset)Resources.Load(resourcePath, typeof(TextAsset));
			if (puzzleData == null)
			{
				return null;
			}
			List<Puzzle> levels = ParsePuzzleLevels(puzzleData.text);
			PuzzlePack pack = new PuzzlePack();
			pack.AddLevel(levels);
			return pack;
		}
		catch(Exception e) 
		{
			Debug.LogError(e.Message);
			return null;
		}
	}

	/// <summary>
	/// Parses the levels contained in the specified levelXmlString.
	/// </summary>
	/// <param name="levelXmlString">The level XML string.</param>
	public static List<Puzzle> ParsePuzzleLevels(string levelXmlString)
	{
		List<Puzzle> levels = new List<Puzzle>();

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(levelXmlString);

		XmlNodeList levelNodeList = xmlDoc.GetElementsByTagName("puzzle");
		
		foreach(XmlNode levelNode in levelNodeList)
		{            
			// A puzzle that fails to parse is logged and skipped, so every later puzzle moves down
			// one index.
			try
			{
				var grid = ParseGridFromXMLNode(levelNode);
				int movesValue = Convert.ToInt32(levelNode.Attributes.GetNamedItem("moves").InnerText);
				levels.Add(new Puzzle(grid, movesValue));
			}
			catch(Exception exc) 
			{
				Debug.LogError(exc.Message);
			}
		}

		return levels;
	}

	/// <summary>
	/// Parses the grid from an XML node in the local style
	/// </summary>
	/// <param name="levelNode">The level node.</param>
	public static BlockType[,] ParseGridFromXMLNode(XmlNode levelNode)
	{
		BlockType[,] blocks = new BlockType[Puzzle.ColumnCount, Puzzle.RowCount];

		//Parse the column element from the XML. Grid is [column, row]
		for (int rowCounter = 0; rowCounter < Puzzle.RowCount; rowCounter++)
		{
			//Read a row as a string
			int row = Convert.ToInt32(levelNode.Attributes.GetNamedItem("row" + (rowCounter + 1)).InnerText);
						
			//Convert the row string to an int array and set the last column to the row specified 
			var columnArray = new int[Puzzle.ColumnCount];
			ToRowArray(row, columnArray);

			//Assign the row [columnCount] to the block type
			for (int columnCounter = 0; columnCounter < Puzzle.ColumnCount; columnCounter++)
			{			
				//Assign the row value to the last column of the block array
				blocks[columnCounter, rowCounter] = PuzzleDataToBlockType(columnArray[columnCounter]);
			}
		}

		return blocks;
	}

	/// <summary>
	/// Converts the rowInt to row array.
	/// </summary>
	/// <param name="rowInt">The row int with the numbers for columns 1-6</param>
	/// <param name="fillArray">The fill array which will be populated with the column numbers for the appropriate index.</param>
	private static void ToRowArray(int rowInt, int[] fillArray)
	{
		// The loop below writes every element anyway.
		fillArray.Initialize();
		for (int i = 0; i < fillArray.Length; i++)
		{
			// Reads digits from least significant, then reverses; e.g. 120345 gives [1,2,0,3,4,5].
			// Fewer than six digits leaves the leftmost columns at 0.
			fillArray[i] = rowInt % 10;
			rowInt /= 10;			
		}
		Array.Reverse(fillArray);
	}

	/// <summary>
	/// Converts a number grid value to BlockType.
	/// </summary>
	/// <param name="data">The data.</param>
	private static BlockType PuzzleDataToBlockType(int data)
	{
		// Any digit outside 1 to 5, including 0, becomes an empty cell.
		switch (data)
		{
			case 1:
				{
					return BlockType.Red;
				}
			case 2:
				{
					return BlockType.Blue;
				}
			case 3:
				{
					return BlockType.Purple;
				}
			case 4:
				{
					return BlockType.Green;
				}
			case 5:
				{
					return BlockType.Yellow;
				}
		}
		return BlockType.None;
	}
}
