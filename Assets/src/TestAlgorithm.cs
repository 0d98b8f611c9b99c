/*
 * Holds sample rule scripts for the card rule parser, each split into @filters, @answer and
 * @action sections in that order, which is the order SyntaxParser.ParseTokens reads them. The
 * constructor collects six of the scripts into a list, while one more is kept apart as the
 * algorithm field. The scripts cover tap and drop filters, count comparisons, order checks with
 * like, grouped or-alternatives and decimal thresholds.
 */
using UnityEngine;
using System.Collections.Generic;
using Pelrinix;

public class TestAlgorithm
{
	/// <summary>
	/// Filled only by the constructor, with text1 to text6 in that order, so index 0 is text1.
	/// </summary>
	public List<string> algorithms;

	/// <summary>
	/// Each filter maps one color to one named zone, and the action section lets at most one
	/// matching object sit in each zone.
	/// </summary>
	private string text1 =	@"
		@filters
		red1Objects = drop('red', '#Drop Zone 1');
		red2Objects = drop('red', '#Drop Zone 2');
		red3Objects = drop('red', '#Drop Zone 3');
		blueObjects = drop('blue', '#Drop Zone 4');
		oneObjects = drop('wrong', 'drop_zones');
		@answer
		red1Objects.count = 1 and red2Objects.count = 1 and red3Objects.count = 1 and blueObjects.count = 1 and oneObjects.count = 0
		@action
		red1Objects.count <= 1 and red2Objects.count <= 1 and red3Objects.count <= 1 and blueObjects.count <= 1 and oneObjects.count = 0 and allFilters.recentPass
	";

	private string text2 =	@"
		@filters
		Zone1 = drop('right1', '#Drop Zone 1');
		Zone2 = drop('right2', '#Drop Zone 2');
		Zone3 = drop('right3', '#Drop Zone 3');
		Zone4 = drop('right4', '#Drop Zone 4');
		@answer
		Zone1.count = 1 and Zone2.count = 1 and Zone3.count = 1 and Zone4.count = 1
		@action
		allFilters.recentPass
	";

	private string text3 = @"
		@filters
		rightObjects = tap('right');
		wrongObjects = tap('wrong');
		neutralObjects = tap('neutral');
		@answer
		rightObjects.count = 3 and wrongObjects.count = 0 and allFilters.allPassed
		@action
		rightObjects.count <= 3 and wrongObjects.count <= 0
	";

	/// <summary>
	/// The parser gives and a higher priority than or, so this action reads as ((right &lt;= 1 and
	/// wrong &lt;= 0) and right.recentPass) or neutral.recentPass.
	/// </summary>
	private string text4 = @"
		@filters
		rightObjects = tap('right');
		wrongObjects = tap('wrong');
		neutralObjects = tap('neutral');
		@answer
		rightObjects.count = 1 and wrongObjects.count = 0 and allFilters.allPassed
		@action
		rightObjects.count <= 1 and wrongObjects.count <= 0 and rightObjects.recentPass or neutralObjects.recentPass
	";

	/// <summary>
	/// The square-bracket list parses as a number list through Array and List, for example [9, 8]
	/// becomes 9 followed by a tail of 8 and then an empty list.
	/// </summary>
	private string text5 = @"
		@filters
		rightObjects = tap('right');
		@answer
		rightObjects.order = [9, 8, 7, 6, 5, 4, 3, 2] and allFilters.allPassed
		@action
		rightObjects.order like [9, 8, 7, 6, 5, 4, 3, 2] and rightObjects.recentPass
	";

	/// <summary>
	/// Thresholds such as 5.2 and 2.25 are number constants, which the parser stores as float
	/// values.
	/// </summary>
	private string text6 = @"
		@filters
		leftObjects = drop('drag_objects', '#Drop Zone 4');
		rightObjects = drop('drag_objects', '#Drop Zone 3');
		@answer
		(leftObjects.count = 1 and rightObjects.count = 5) 
		or (leftObjects.count = 5 and rightObjects.count = 1)
		or (leftObjects.count = 2 and rightObjects.count = 4)
		or (leftObjects.count = 4 and rightObjects.count = 2)
		or (leftObjects.count = 3 and rightObjects.count = 3)
		and allFilters.allPassed
		@action
		(leftObjects.count <= 1 and rightObjects.count <= 5) 
		or (leftObjects.count <= 5.2 and rightObjects.count <= 1)
		or (leftObjects.count <= 2.25 and rightObjects.count <= 4)
		or (leftObjects.count <= 4.0 and rightObjects.count <= 2)
		or (leftObjects.count <= 3.1 and rightObjects.count <= 3)
	";


	/// <summary>
	/// Public and kept out of the algorithms list, so it is reachable only through this field.
	/// </summary>
	public string algorithm =	@"
		@filters
		tenObjects = drop('right', 'drop_zones');
		oneObjects = drop('wrong', 'drop_zones');
		@answer
		tenObjects.count = 1 and oneObjects.count = 0
		@action
		tenObjects.count <= 1 and oneObjects.count <= 0 and allFilters.recentPass
	";

	/// <summary>
	/// Adding a script to the list means adding one more Add call here; its position in the list
	/// follows the order of these calls.
	/// </summary>
	public TestAlgorithm()
	{
		algorithms = new List<string>();
		algorithms.Add(text1);
		algorithms.Add(text2);
		algorithms.Add(text3);
		algorithms.Add(text4);
		algorithms.Add(text5);
		algorithms.Add(text6);
	}

}
