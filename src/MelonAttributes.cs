using UnityEngine;
using System;

[Serializable]
public class MelonAttributes
{
	// The top value of each category
	public int Speed;
	public int Acceleration;
	public int Turn;

	// The maximum number of seeds you can hold
	public int MaxSeedValue;

	// Constant to increment these values by
	private float SpeedIncrement = 1.5f;
	private float AccelerationIncrement = 5.0f;
	private float TurnIncrement = 1.1f;

	// Constants to times the attributes to get final values
	private float SpeedBase = 17.0f;
	private float AccelerationBase = 7.5f;
	private float TurnBase = 9.0f;

	public MelonAttributes(int speed, int acceleration, int turn, int maxSeedValue)
	{
		Speed = speed;
		Acceleration = acceleration;
		Turn = turn;
		MaxSeedValue = maxSeedValue;
	}

	/// <summary>
	/// Shared instances. GetForMelon returns these, so changing a public field affects every
	/// caller.
	/// </summary>
	private static readonly MelonAttributes Oscar = new MelonAttributes(1, 2, 3, 3);
	private static readonly MelonAttributes Gary = new MelonAttributes(2, 3, 4, 5);
	private static readonly MelonAttributes Melonie = new MelonAttributes(4, 5, 4, 7);
	private static readonly MelonAttributes Spike = new MelonAttributes(6, 6, 6, 9);

	/// <summary>
	/// Base + increment × (stat + 1), e.g. Oscar speed 1 gives 17 + 1.5 × 2 = 20.
	/// </summary>
	public float CalculateSpeed()
	{
		return (SpeedBase + SpeedIncrement + Speed * SpeedIncrement);
	}

	public float CalculateAcceleration()
	{
		// Spike acceleration 6 gives 7.5 + 5 × 7 = 42.5.
		return (AccelerationBase + AccelerationIncrement + Acceleration * AccelerationIncrement);
	}

	public float CalculateTurn()
	{
		return (TurnBase + TurnIncrement + Turn * TurnIncrement);
	}

	public static MelonAttributes GetForMelon(Globals.Melon melon)
	{
		if (melon == Globals.Melon.Oscar)
			return Oscar;
		if (melon == Globals.Melon.Melonie)
			return Melonie;
		if (melon == Globals.Melon.Gary)
			return Gary;
		if (melon == Globals.Melon.Spike)
			return Spike;

		// This will fail anything relying on this
		return null;
	}
};
