/*
 * Serializable description of one level, with an id, creator, name, difficulty and prefab. The
 * constructor overloads fill whatever subset is given. DefaultDifficulty's initializer runs before
 * any constructor body, so the overloads without a difficulty get 5.0.
 */
using System;
using UnityEngine;

[System.Serializable]public class Level
{
	public int id;
	public string creatorName;
	public string levelName;
	public float difficulty;
	public float DefaultDifficulty = 5.0f; // Middle, normal
	public GameObject prefabLevel;

	public Level(int id, string levelName, string creatorName, float difficulty)
	{
		this.id = id;
		this.levelName = levelName;
		this.creatorName = creatorName;
		this.difficulty = difficulty;
	}

	public Level(int id, string creatorName, float difficulty)
	{
		this.id = id;
		this.levelName = string.Empty;
		this.creatorName = creatorName;
		this.difficulty = difficulty;
	}

	/// <summary>
	/// levelName is not assigned here or in the next two overloads, so it stays null rather than
	/// string.Empty.
	/// </summary>
	public Level(int id, float difficulty)
	{
		this.id = id;
		this.creatorName = string.Empty;
		this.difficulty = difficulty;
	}

	public Level(int id, string creatorName)
	{
		this.id = id;
		this.creatorName = creatorName;
		this.difficulty = DefaultDifficulty;
	}

	public Level(int id)
	{
		this.id = id;
		this.creatorName = string.Empty;
		this.difficulty = DefaultDifficulty;
	}
}
