/*
 * Serializable value type holding MP state: current amount and level, generation rate, required
 * amount and capacity. Each has a plain get/set property. As a struct it is copied on assignment,
 * so edits to a copy read from a property only take effect once it is assigned back.
 */
using System;

[Serializable()]
public struct MPData
{
	private float currentMP;
	private int currentMPLevel;
	private double genMPRate;
	private double requireMP;
	private double capacity;

	public int CurrentMPLevel
	{
		get { return currentMPLevel; }
		set { currentMPLevel = value; }
	}

	public float CurrentMP
	{
		get { return currentMP; }
		set { currentMP = value; }
	}

	public double GenMPRate
	{
		get { return genMPRate; }
		set { genMPRate = value; }
	}

	public double RequireMP
	{
		get { return requireMP; }
		set { requireMP = value; }
	}

	public double Capacity
	{
		get { return capacity; }
		set { capacity = value; }
	}
}
