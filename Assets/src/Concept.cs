/*
 * A serializable concept group: its id, name and level count.
 */
using System;

[Serializable]
public class Concept
{
	public string id;
	public string name;
	public int levelsCount;
}
