/*
 * Serializable level pack with an id, an optional name that defaults to string.Empty, and a level
 * list that starts empty rather than null.
 */
using System;
using System.Collections.Generic;

[System.Serializable]public class LevelPack
{
	public int id;
	public string name;
	public List<Level> levelsList = new List<Level>();

	public LevelPack(int id, string name)
	{
		this.id = id;
		this.name = name;
	}

	public LevelPack(int id)
	{
		this.id = id;
		this.name = string.Empty;
	}
}
