/*
 * Holds static lookup tables of item stats by level and of vehicle attribute ranges, filled once
 * by the static constructor and then read through static getters. Each getter that indexes a table
 * catches any exception and returns a fallback value instead of throwing. GetStat returns a
 * ready-made display row for an item, stat and level. GetStatAttr derives a vehicle attribute by
 * blending a min and a max by level, and pairs it with the cap from GetMaxStat. GetDmgType picks
 * which damage key an item's rows use, and GetIcon maps a few items to an icon name.
 */
using System;
using System.Collections.Generic;

namespace Assets.Code.Game.PickableItems
{
	public class StatsData
	{
		/// <summary>
		/// Per item, per stat, one Stat per level. Every array here holds six entries, so levels 0
		/// to 5 resolve and any other level lands in GetStat's catch. An item lists only the stats
		/// given for it: weapons carry Cooldown and Ammo, while the spike, shield and pulse items
		/// carry DMGReduct and MaxHits.
		/// </summary>
		private static readonly Dictionary<Data.Id, Dictionary<StatId, Stat[]>> ItemStats;
		/// <summary>
		/// Per vehicle, the bounds for each attribute, read back as Min and Max when GetStatAttr
		/// blends them by level.
		/// </summary>
		private static readonly Dictionary<Data.VehicleId, Dictionary<StatId, StatAttr>> AttrStats;
		/// <summary>
		/// Cap per stat. Each value equals the largest value that stat reaches in ItemStats, or as
		/// a Max in AttrStats, so a value divided by its cap stays within 0 to 1.
		/// </summary>
		private static readonly Dictionary<StatId, float> MaxStats;
		/// <summary>
		/// Read only by GetDmgType.
		/// </summary>
		private static readonly List<Data.Id> ImpactDmg;

		/// <summary>
		/// Runs once before the class is first used, so every getter sees filled tables; no member
		/// here writes to them afterward.
		/// </summary>
		static StatsData()
		{
			// Each Stat holds the display text for the level, the step text to the next level
			// (mostly empty on the last entry), and a bar value. The bar value is not always the
			// shown number: DMGReduct shows "20" with 0.20, and Cooldown stores seconds times 100,
			// so "1.30" gives 130. Rows shown as "-" carry a bar value of 0, or 1 for
			// FrontalSpikes MaxHits.
			ItemStats = new Dictionary<Data.Id, Dictionary<StatId, Stat[]>>
			{
				{
					Data.Id.SmallShield,
					new Dictionary<StatId, Stat[]>
					{
						{StatId.DMG, new []{new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0)}},
						{StatId.DMGReduct, new []{new Stat("20", "3", 0.20f), new Stat("23", "3", 0.23f), new Stat("26", "3", 0.26f), new Stat("29", "3", 0.29f), new Stat("32", "3", 0.32f), new Stat("35", string.Empty, 0.35f)}},
						{StatId.MaxHits, new []{new Stat("150", "30", 150), new Stat("180", "30", 180), new Stat("210", "30", 210), new Stat("240", "30", 240), new Stat("270", "30", 270), new Stat("300", string.Empty, 300)}}
					}
				},
				
				{
					Data.Id.Spikes,
					new Dictionary<StatId, Stat[]>
					{
						{StatId.ImpactDMG, new []{new Stat("25", "7", 1.25f), new Stat("32", "7", 1.32f), new Stat("39", "7", 1.39f), new Stat("46", "7", 1.46f), new Stat("53", "7", 1.53f), new Stat("60", string.Empty, 1.6f)}},
						{StatId.DMGReduct, new []{new Stat("10", "2", 0.10f), new Stat("12", "2", 0.12f), new Stat("14", "2", 0.14f), new Stat("16", "2", 0.16f), new Stat("18", "2", 0.18f), new Stat("20", string.Empty, 0.20f)}},
						{StatId.MaxHits, new []{new Stat("100", "20", 100), new Stat("120", "20", 120), new Stat("140", "20", 140), new Stat("160", "20", 160), new Stat("180", "20", 180), new Stat("200", string.Empty, 200)}}
					}
				},
				
				{
					Data.Id.LateralSpikes,
					new Dictionary<StatId, Stat[]>
					{
						{StatId.DMG, new []{new Stat("5", "2", 0.5f), new Stat("7", "2", 0.7f), new Stat("9", "2", 0.9f), new Stat("11", "2", 1.1f), new Stat("13", "2", 1.3f), new Stat("15", "2", 1.5f)}},
						{StatId.DMGReduct, new []{new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0)}},
						{StatId.MaxHits, new []{new Stat("100", "20", 100), new Stat("120", "20", 120), new Stat("140", "20", 140), new Stat("160", "20", 160), new Stat("180", "20", 180), new Stat("200", string.Empty, 200)}}
					}
				},
				
				{
					Data.Id.FrontalSpikes,
					new Dictionary<StatId, Stat[]>
					{
						{StatId.DMG, new []{new Stat("15", "5", 15), new Stat("20", "5", 20), new Stat("25", "5", 25), new Stat("30", "5", 30), new Stat("35", "5", 35), new Stat("40", string.Empty, 40)}},
						{StatId.DMGReduct, new []{new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0)}},
						{StatId.MaxHits, new []{new Stat("-", string.Empty, 1), new Stat("-", string.Empty, 1), new Stat("-", string.Empty, 1), new Stat("-", string.Empty, 1), new Stat("-", string.Empty, 1), new Stat("-", string.Empty, 1)}}
					}
				},
				
				{
					Data.Id.BackSpike,
					new Dictionary<StatId, Stat[]>
					{
						{StatId.DMG, new []{new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0)}},
						{StatId.DMGReduct, new []{new Stat("20", "3", 0.20f), new Stat("23", "3", 0.23f), new Stat("26", "3", 0.26f), new Stat("29", "3", 0.29f), new Stat("32", "3", 0.32f), new Stat("35", string.Empty, 0.35f)}},
						{StatId.MaxHits, new []{new Stat("100", "20", 100), new Stat("120", "20", 120), new Stat("140", "20", 140), new Stat("160", "20", 160), new Stat("180", "20", 180), new Stat("200", string.Empty, 200)}}
					}
				},

				{
					Data.Id.LateralElectricPulse,
					new Dictionary<StatId, Stat[]>
					{
						{StatId.ImpactDMG, new []{new Stat("25", "7", 1.25f), new Stat("32", "7", 1.32f), new Stat("39", "7", 1.39f), new Stat("46", "7", 1.46f), new Stat("53", "7", 1.53f), new Stat("60", string.Empty, 1.6f)}},
						{StatId.DMGReduct, new []{new Stat("10", "2", 0.10f), new Stat("12", "2", 0.12f), new Stat("14", "2", 0.14f), new Stat("16", "2", 0.16f), new Stat("18", "2", 0.18f), new Stat("20", string.Empty, 0.20f)}},
						{StatId.MaxHits, new []{new Stat("100", "20", 100), new Stat("120", "20", 120), new Stat("140", "20", 140), new Stat("160", "20", 160), new Stat("180", "20", 180), new Stat("200", string.Empty, 200)}}
					}
				},
				
				{
					Data.Id.EMP,
					new Dictionary<StatId, Stat[]>
					{
						{StatId.DMG, new []{new Stat("5", "2", 0.5f), new Stat("7", "2", 0.7f), new Stat("9", "2", 0.9f), new Stat("11", "2", 1.1f), new Stat("13", "2", 1.3f), new Stat("15", string.Empty, 1.5f)}},
						{StatId.DMGReduct, new []{new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0)}},
						{StatId.MaxHits, new []{new Stat("200", "0", 200), new Stat("200", "0", 200), new Stat("200", "0", 200), new Stat("200", "0", 200), new Stat("200", "0", 200), new Stat("200", string.Empty, 200)}}
					}
				},
				
				{
					Data.Id.LateralLightning,
					new Dictionary<StatId, Stat[]>
					{
						{StatId.DMG, new []{new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0)}},
						{StatId.DMGReduct, new []{new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0)}},
						{StatId.MaxHits, new []{new Stat("50", "10", 50), new Stat("60", "10", 60), new Stat("70", "10", 70), new Stat("80", "10", 80), new Stat("90", "10", 90), new Stat("100", string.Empty, 100)}}
					}
				},
				
				{
					Data.Id.Shotgun,
					new Dictionary<StatId, Stat[]>
					{
						{StatId.DMG, new []{new Stat("100", "20", 100), new Stat("120", "20", 120), new Stat("140", "20", 140), new Stat("160", "20", 160), new Stat("180", "20", 180), new Stat("200", string.Empty, 200)}},
						{StatId.DMGReduct, new []{new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0), new Stat("-", string.Empty, 0)}},
						{StatId.MaxHits, new []{new Stat("40", "8", 40), new Stat("48", "8", 48), new Stat("56", "8", 56), new Stat("64", "8", 64), new Stat("72", "8", 72), new Stat("80", string.Empty, 80)}}
					}
				},
				
				{
					Data.Id.FlameThrower,
					new Dictionary<StatId, Stat[]>
					{
						{StatId.DMG, new []{new Stat("25", "1", 25), new Stat("26", "1", 26), new Stat("27", "1", 27), new Stat("28", "1", 28), new Stat("29", "1", 29), new Stat("30", string.Empty, 30)}},
						{StatId.Cooldown, new []{new Stat("0.40", "-0.03", 40), new Stat("0.37", "-0.03", 37), new Stat("0.34", "-0.03", 34), new Stat("0.31", "-0.03", 31), new Stat("0.28", "-0.03", 28), new Stat("0.25", string.Empty, 25)}},
						{StatId.Ammo, new []{new Stat("150", string.Empty, 150), new Stat("150", string.Empty, 150), new Stat("150", string.Empty, 150), new Stat("150", string.Empty, 150), new Stat("150", string.Empty, 150), new Stat("150", string.Empty, 150)}}
					}
				},
				
				{
					Data.Id.RocketLauncher,
					new Dictionary<StatId, Stat[]>
					{
						{StatId.DMG, new []{new Stat("150", "30", 150), new Stat("180", "30", 180), new Stat("210", "30", 210), new Stat("240", "30", 240), new Stat("270", "30", 270), new Stat("300", string.Empty, 300)}},
						{StatId.Cooldown, new []{new Stat("1.30", "-0.1", 130), new Stat("1.20", "-0.1", 120), new Stat("1.10", "-0.1", 110), new Stat("1.00", "-0.1", 100), new Stat("0.90", "-0.1", 90), new Stat("0.80", string.Empty, 80)}},
						{StatId.Ammo, new []{new Stat("75", string.Empty, 75), new Stat("75", string.Empty, 75), new Stat("75", string.Empty, 75), new Stat("75", string.Empty, 75), new Stat("75", string.Empty, 75), new Stat("75", string.Empty, 75)}}
					}
				},
				
				{
					Data.Id.MachineGun,
					new Dictionary<StatId, Stat[]>
					{
						{StatId.DMG, new []{new Stat("20", "4", 20), new Stat("24", "18", 24), new Stat("42", "6", 42), new Stat("48", "24", 48), new Stat("72", "8", 72), new Stat("80", string.Empty, 80)}},
						{StatId.Cooldown, new []{new Stat("1.30", "-0.06", 130), new Stat("1.24", "-0.06", 124), new Stat("1.18", "-0.06", 118), new Stat("1.12", "-0.06", 112), new Stat("1.06", "-0.06", 106), new Stat("1.00", string.Empty, 100)}},
						{StatId.Ammo, new []{new Stat("550", string.Empty, 550), new Stat("550", string.Empty, 550), new Stat("550", string.Empty, 550), new Stat("550", string.Empty, 550), new Stat("550", string.Empty, 550), new Stat("550", string.Empty, 550)}}
					}
				},
				
				{
					Data.Id.GrenadeLauncher,
					new Dictionary<StatId, Stat[]>
					{
						{StatId.DMG, new []{new Stat("80", string.Empty, 80), new Stat("80", string.Empty, 80), new Stat("120", string.Empty, 120), new Stat("120", string.Empty, 120), new Stat("160", string.Empty, 160), new Stat("160", string.Empty, 160)}},
						{StatId.Cooldown, new []{new Stat("0.55", "-0.03", 55), new Stat("0.52", "-0.03", 52), new Stat("0.49", "-0.03", 49), new Stat("0.46", "-0.03", 46), new Stat("0.43", "-0.03", 43), new Stat("0.40", string.Empty, 40)}},
						{StatId.Ammo, new []{new Stat("100", string.Empty, 100), new Stat("100", string.Empty, 100), new Stat("100", string.Empty, 100), new Stat("100", string.Empty, 100), new Stat("100", string.Empty, 100), new Stat("100", string.Empty, 100)}}
					}
				},
				
				{
					Data.Id.Mine,
					new Dictionary<StatId, Stat[]>
					{
						{StatId.DMG, new []{new Stat("100", "10", 100), new Stat("110", "10", 110), new Stat("120", "10", 120), new Stat("130", "10", 130), new Stat("140", "10", 140), new Stat("150", string.Empty, 150)}},
						{StatId.Cooldown, new []{new Stat("1.50", "0.14", 150), new Stat("1.36", "0.14", 136), new Stat("1.22", "0.14", 122), new Stat("1.08", "0.14", 108), new Stat("0.94", "0.14", 94), new Stat("0.80", string.Empty, 80)}},
						{StatId.Ammo, new []{new Stat("40", string.Empty, 40), new Stat("40", string.Empty, 40), new Stat("40", string.Empty, 40), new Stat("40", string.Empty, 40), new Stat("40", string.Empty, 40), new Stat("40", string.Empty, 40)}}
					}
				},
				
				{
					Data.Id.MineLauncher,
					new Dictionary<StatId, Stat[]>
					{
						{StatId.DMG, new []{new Stat("150", "10", 150), new Stat("180", "30", 180), new Stat("210", "30", 210), new Stat("240", "30", 240), new Stat("270", "30", 270), new Stat("300", string.Empty, 300)}},
						{StatId.Cooldown, new []{new Stat("1.50", "0.14", 150), new Stat("1.38", "0.14", 138), new Stat("1.24", "0.14", 124), new Stat("1.14", "0.14", 114), new Stat("1.02", "0.14", 102), new Stat("0.90", string.Empty, 90)}},
						{StatId.Ammo, new []{new Stat("40", string.Empty, 40), new Stat("40", string.Empty, 40), new Stat("40", string.Empty, 40), new Stat("40", string.Empty, 40), new Stat("40", string.Empty, 40), new Stat("40", string.Empty, 40)}}
					}
				},
				
				{
					Data.Id.NitroFuel,
					new Dictionary<StatId, Stat[]>
					{
						{StatId.DMG, new []{new Stat("50", "10", 10), new Stat("60", "20", 20), new Stat("70", "30", 30), new Stat("80", "40", 40), new Stat("90", "50", 50), new Stat("100", string.Empty, 60)}},
						{StatId.Cooldown, new []{new Stat("0", string.Empty, 0), new Stat("0", string.Empty, 0), new Stat("0", string.Empty, 0), new Stat("0", string.Empty, 0), new Stat("0", string.Empty, 0), new Stat("0", string.Empty, 0)}},
						{StatId.Ammo, new []{new Stat("  2000", string.Empty, 2000), new Stat("  2000", string.Empty, 2000), new Stat("  2000", string.Empty, 2000), new Stat("  2000", string.Empty, 2000), new Stat("  2000", string.Empty, 2000), new Stat("  2000", string.Empty, 2000)}}
					}
				}
			};

			// All five vehicles list the same three attributes, Health, Handling and AmmoMult, so
			// any other StatId reaches GetStatAttr's catch.
			AttrStats = new Dictionary<Data.VehicleId, Dictionary<StatId, StatAttr>>
			{
				{
					Data.VehicleId.Rayo1,
					new Dictionary<StatId, StatAttr>
					{
						{StatId.Health, new StatAttr(200, 400)},
						{StatId.Handling, new StatAttr(250, 500)},
						{StatId.AmmoMult, new StatAttr(100, 200)}
					}
				},
				{
					Data.VehicleId.Boranov,
					new Dictionary<StatId, StatAttr>
					{
						{StatId.Health, new StatAttr(400, 800)},
						{StatId.Handling, new StatAttr(150, 300)},
						{StatId.AmmoMult, new StatAttr(150, 300)}
					}
				},
				{
					Data.VehicleId.Rayo3,
					new Dictionary<StatId, StatAttr>
					{
						{StatId.Health, new StatAttr(300, 600)},
						{StatId.Handling, new StatAttr(170, 340)},
						{StatId.AmmoMult, new StatAttr(115, 230)}
					}
				},
				{
					Data.VehicleId.Sander,
					new Dictionary<StatId, StatAttr>
					{
						{StatId.Health, new StatAttr(500, 1000)},
						{StatId.Handling, new StatAttr(85, 150)},
						{StatId.AmmoMult, new StatAttr(130, 260)}
					}
				},
				{
					Data.VehicleId.Mastodon,
					new Dictionary<StatId, StatAttr>
					{
						{StatId.Health, new StatAttr(750, 1500)},
						{StatId.Handling, new StatAttr(100, 175)},
						{StatId.AmmoMult, new StatAttr(175, 300)}
					}
				}
			};

			// For example, Cooldown 150 comes from Mine and MineLauncher at level 0, ImpactDMG 1.6
			// matches the top level of Spikes and LateralElectricPulse, and Health 1500 matches
			// Mastodon's Max.
			MaxStats = new Dictionary<StatId, float>
			{
				{StatId.DMGReduct, 0.35f}, //DMGReduct%
				{StatId.MaxHits, 300}, //Hits
				{StatId.DMG, 300}, //Dmg
				{StatId.ImpactDMG, 1.6f}, //Dmg
				{StatId.Cooldown, 150}, //Cld
				{StatId.Ammo, 2000}, //SAmmo
				{StatId.Health, 1500},
				{StatId.Handling, 500}, //Hnd
				{StatId.AmmoMult, 300}
			};

			// The items whose rows hold ImpactDMG rather than DMG.
			ImpactDmg = new List<Data.Id> {Data.Id.Spikes, Data.Id.LateralElectricPulse};
		}

		/// <summary>
		/// Returns the cap from MaxStats. When the stat has no entry, the indexer throws
		/// KeyNotFoundException, the catch swallows it, and the result is 1, so dividing by the
		/// result never divides by zero.
		/// </summary>
		public static float GetMaxStat(StatId statId)
		{
			try
			{
				return MaxStats[statId];
			}
			catch (Exception)
			{
				return 1;
			}
		}

		public static Stat GetStat(StatId statId, Data.Id dataId, int level)
		{
			try
			{
				// Indexes item, then stat, then level; the returned Stat is the table's own
				// instance, so changes to its fields show up on later calls.
				return ItemStats[dataId][statId][level];
			}
			catch (Exception)
			{
				// A missing item or stat key, or a level outside 0 to 5, ends here: the caller
				// gets an "Err" row with bar value 1 rather than an exception.
				return new Stat("Err", string.Empty, 1);
			}
		}

		public static CurrentStatAttr GetStatAttr(StatId statId, Data.VehicleId vehicleId, int level)
		{
			try
			{
				var data = AttrStats[vehicleId][statId];
				// Weight of this level in the blend between Min and Max.
				var factor = level/Blackboard.MAX_ITEM_LEVEL;
				// Gives Min at factor 0 and Max at factor 1. For example, with Min 200 and Max 400
				// at factor 0.5: 200*0.5 + 400*0.5 = 300.
				var current = data.Min*(1 - factor) + data.Max*factor;

				// Same blend one level up. Nothing clamps it, so a factor above 1 carries the
				// value past Max.
				var factorNext = (level + 1)/Blackboard.MAX_ITEM_LEVEL;
				var next = data.Min*(1 - factorNext) + data.Max*factorNext;

				// Falls back to 1 for a stat missing from MaxStats.
				var max = GetMaxStat(statId);

				return new CurrentStatAttr(current, next, max);
			}
			catch (Exception)
			{
				// Any failed lookup, such as an unknown vehicle or a stat other than Health,
				// Handling and AmmoMult, yields zero for all three values.
				return new CurrentStatAttr(0, 0, 0);
			}
		}

		/// <summary>
		/// Spikes and LateralElectricPulse store their damage under ImpactDMG and the other items
		/// under DMG. Passing this result to GetStat selects the key the item's rows actually have,
		/// instead of falling into the "Err" row.
		/// </summary>
		public static StatId GetDmgType(Data.Id dataId)
		{
			return ImpactDmg.Contains(dataId) ? StatId.ImpactDMG : StatId.DMG;
		}

		/// <summary>
		/// LateralLightning, RocketLauncher and GrenadeLauncher share "radius"; every item not
		/// listed yields null.
		/// </summary>
		public static string GetIcon(Data.Id dataId)
		{
			switch (dataId)
			{
				case Data.Id.Shotgun:
					return "bullets";
				case Data.Id.FlameThrower:
					return "burning";
				case Data.Id.LateralElectricPulse:
					return "repulse";
				case Data.Id.LateralLightning:
				case Data.Id.RocketLauncher:
				case Data.Id.GrenadeLauncher:
					return "radius";
			}
			return null;
		}
	}

	/// <summary>
	/// One display row for a stat at one level, as stored in ItemStats.
	/// </summary>
	public class Stat
	{
		/// <summary>
		/// Text for the current level, such as "20" or "-".
		/// </summary>
		public string Current;
		/// <summary>
		/// Step text toward the next level, such as "3" or "-0.03"; empty where the table gives
		/// none.
		/// </summary>
		public string Next;
		/// <summary>
		/// Numeric value on the stat's own scale, comparable with GetMaxStat for the same stat.
		/// </summary>
		public float BarValue;

		public Stat(string current, string next, float barValue)
		{
			Current = current;
			Next = next;
			BarValue = barValue;
		}
	}

	/// <summary>
	/// A vehicle attribute at a level, at the next level, and the stat's cap, as built by
	/// GetStatAttr.
	/// </summary>
	public class CurrentStatAttr
	{
		public float Current;
		public float Next;
		public float Max;

		public CurrentStatAttr(float current, float next, float max)
		{
			Current = current;
			Next = next;
			Max = max;
		}
	}
}
