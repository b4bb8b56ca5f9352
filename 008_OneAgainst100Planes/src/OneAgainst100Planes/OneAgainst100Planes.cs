/*
 * Declares the integer-backed enums that name models, enemy counts, aggression levels, shooting
 * styles, missions, sizes, speeds, object kinds and AI kinds; the file holds only values, no
 * logic.
 */
using OneAgainst100Planes;
using _3dstate;
using System;

namespace OneAgainst100Planes
{
	public enum ModelIndex : int
	{
		Piper = 0,
		Dino = 1,
		Fairy = 2,
		F16 = 3,
		Missile1 = 4,
		Bat = 5,
		Dragonfly = 6,
		Fly = 7,
		Bomb = 8,
		Explosion = 9,
		Tank = 10,
		TankDestroyed = 11,
		A10 = 12,
		F111 = 13,
		Junkers52 = 14,
		Junkers88 = 15,
		Ling = 16,
		Mig29 = 17,
		Blackbird = 18,
		Stealth = 19,
		SU37 = 20,
		/// <summary>
		/// None sits at 1000, well outside the contiguous 0 to 20 range used by the named models.
		/// </summary>
		None = 1000
	}

	public enum EnemyPlanes : int
	{
		One = 1,
		Five = 5,
		Ten = 10,
		Twenty = 20,
		Thirty = 30,
		Fifty = 50,
		Hundred = 100
	}

	public enum EnemyTanks : int
	{
		Zero = 0,
		Five = 5,
		Ten = 10,
		Twenty = 20,
		Fifty = 50
	}

	/// <summary>
	/// The values fall as the names grow more aggressive, ending at Killer = 0.
	/// </summary>
	public enum EnemyAggression: int
	{
		VeryFriendly = 10000,
		Friendly = 5000,
		SlightlyFriendly = 3000,
		Normal = 1000,
		SlightlyAggressive = 500,
		Aggressive = 250,
		VeryAggressive = 100,
		Killer = 0
	}

	public enum EnemyShootingStyle : int
	{
		Straight = 1,
		Down = 2,
		Up = 3,
		Random = 4,
		AimOnPlayer = 5,
	}

	/// <summary>
	/// Several names share one value, so Kill_5_Planes == Kill_5_Tanks is true, and converting 5
	/// back to a Mission name yields only one of the two.
	/// </summary>
	public enum Mission : int
	{
		Kill_0_Tanks = 0,
		Kill_0_Planes = 0,
		Kill_1_Tank = 1,
		Kill_1_Plane = 1,
		Kill_3_Planes = 3,
		Kill_5_Planes = 5,
		Kill_5_Tanks = 5,
		Kill_10_Planes = 10,
		Kill_10_Tanks = 10,
		Kill_20_Planes = 20,
		Kill_20_Tanks = 20,
		Kill_30_Planes = 30,
		Kill_30_Tanks = 30
	}

	public enum EnemySize : int
	{
		VerySmall = 25,
		Small = 50,
		BelowNormal = 75,
		Normal = 100,
		AboveNormal = 125,
		Big = 150,
		VeryBig = 200,
		Huge = 500,
		Giant = 1000
	}

	public enum EnemySpeed : int
	{
		VerySlow = 25,
		Slow = 50,
		BelowNormal = 75,
		Normal = 100,
		AboveNormal = 125,
		Fast = 150,
		VeryFast = 200
	}

	public enum ObjectType : int
	{
		Unknown = 0,
		Bomb = 1,
		Missile = 2,
		Plane = 3,
		Tank = 4,
		Killed = 5
    }
    /// <summary>
    /// The members take implicit values: None = 0, Plane = 1 and Insect = 2.
    /// </summary>
    public enum AI : int
    {
        None,
        Plane,
        Insect
    }
}
