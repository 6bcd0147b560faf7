/*
 * Acts as the scene-wide store of tuning data set in the Inspector: stat caps and per-level gains,
 * the car list with prices and visuals, match levels with their races, and daily task and
 * achievement definitions. The first instance to wake registers as the static instance. While
 * playing, it adds carPriceSalt to every car's unlock, full-upgrade and per-stat upgrade price, so
 * runtime price fields differ from the authored ones by that constant. GetMatchTypeName gives the
 * display label for a match type.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class XGameConfigs : MonoBehaviour
{
	public enum MatchType
	{
		Classic, Elimination, OneVsOne, TimeTrail, TestDrive
	}
	
	public enum CarRange
	{
		D, C, B, A, S, None
	}
	
	public enum PriceType
	{
		Gold, Diamond, Money, Other
	}
	
	public enum MissionType
	{
		TotalMatch,
		Classic,
		Vs,
		Elimination,
		Timer,
		TestDrive,
		
		UpgradeCar,
		PaintCar,
		MaintenanceCar,
		RewriteRecord,
		DriftDistance,
		FlyTime,
		BrushPast,
		SafeDrive,
		
		SRangeCar,
		ARangeCar,
		BRangeCar,
		CRangeCar,
		DRangeCar,
		TotalCar,
		FullLevelCar,
		
		UnlockLevel2,
		UnlockLevel3,
		UnlockLevel4,
		UnlockLevel5,
		
		PerfectLevel1,
		PerfectLevel2,
		PerfectLevel3,
		PerfectLevel4,
		PerfectLevel5,
		
		Rank1st,
		
		TotalStar,
		
		Vip1,
		Vip2,
		Vip3,
		Vip4,
		Vip5,
		
		CompleteTask,
	}
	
	/// <summary>
	/// This offset is added once to each car price field at play start, so runtime reads see the
	/// authored value plus this constant.
	/// </summary>
	private const float carPriceSalt = -928746f;
	
	public static XGameConfigs instance;
	public float maxTopSpeed = 500;
	public float maxAcc = 10;
	public float maxNosSpeed = 20;
	public float maxHandle = 30;
	
	public float topSpeedPerLevel = 5;
	public float accPerLevel = -0.1f;
	public float nosSpeedPerLevel = 1;
	public float handlePerLevel = 0.2f;
	
	public System.Collections.Generic.List<Car> cars;
	public MatchLevel[] matchLevels;
	public MissionSet[] dailyTasks;
	public MissionSet[] achievements;
	
	[Serializable]
	public class Car
	{
		public string name;
		public Sprite title;
		
		public float topSpeed;
		public float acc;
		public float nosSpeed;
		public float handle;

		public CarRange carRangeId = CarRange.A;
		
		public CarPrice unlockPrice;
		public Price[] upgradePrices;
		public CarPrice fullUpgradePrice;
		public Color color;
		
		public UnityEngine.Object standard;
		public UnityEngine.Object lowpoly;
		public Sprite carRange;
		
		public Sprite decalSprite;
		public Color decalColor;
		
		public Texture bodyNormalTex;
		public Texture bodyDecalTex;
	}
	
	[Serializable]
	public class Racer
	{
		public string name;
		public int carIndex;
		public Color carColor;
		public float performance;
		public int topSpdLevel;
		public int accLevel;
		public int nosSpdLevel;
		public int handleLevel;
	}
	
	[Serializable]
	public class Match
	{
		public MatchType type;
		public string scene;
		public string showSceneName;
		public int lap = 1;
		public int playerStartIdx;
		public int needCarIdx = -1;
		public CarRange needCarRange = CarRange.None;
		public int unlockStarNum;
		[Tooltip ("从一星的时间往下填")]
		public float[] timeStar = new float[3];
		[Tooltip ("从一星的距离往下填")]
		public float[] disStar = new float[3];
		
		public Racer[] racers;
		
		public ObstacleAiCarSet[] obstacleAiCars;
	}
	
	[Serializable]
	public class MatchLevel
	{
		public string name;
		public int unlockStarNum;
		public int saleCarIdx;
		public int saleCarLevelIdx;
		public float saleCarOldPrice;
		public float saleCarNewPrice;
		public CarPrice unlockPrice;
		public Match[] matches;
	}
	
	[Serializable]
	public class ObstacleAiCarSet
	{
		public bool clockwise = true;
		public bool detectable = true;
	}
	
	[Serializable]
	public struct CarPrice
	{
		public PriceType priceType;
		public float price;
	}
	
	[Serializable]
	public struct Price
	{
		public PriceType priceType;
		public float topSpeed;
		public float acc;
		public float nosSpeed;
		public float handle;
	}
	
	[Serializable]
	public struct MissionSet
	{
		public MissionType type;
		public int completeNum;
		public string describe;
		public string missionName;
		public CarPrice reward;
	}
	
	void Awake ()
	{
		// A later copy only logs and returns, so the first copy stays as instance and its prices
		// are salted once; the later copy is not destroyed.
		if (instance != null) {
			Debug.LogWarning ("Already has XGameConfigs object.");
			return;
		}
		
		instance = this;
		
		// ExecuteInEditMode makes Awake run in the editor too, and this check keeps the authored
		// prices unchanged outside play mode.
		if (Application.isPlaying) {
			addSalt ();
		}
	}
	
	void addSalt ()
	{
		// A null or empty car list leaves every price untouched, but each car's upgradePrices
		// array is read directly and must exist.
		if (cars != null && cars.Count > 0) {
			Car car = null;
			int j = 0;
			int upgradeLength = 0;
			for (int i = cars.Count - 1; i >= 0; i--) {
				car = cars [i];

				// For example, an authored unlock price of 500 becomes 500 + carPriceSalt. Car is
				// a class, so the change lands in the object the list holds.
				car.unlockPrice.price += carPriceSalt;
				car.fullUpgradePrice.price += carPriceSalt;

				upgradeLength = car.upgradePrices.Length;
				for (j = 0; j < upgradeLength; j ++) {
					// Indexing the array element updates the stored Price struct in place; copying
					// it to a local first would change only the copy.
					car.upgradePrices [j].acc += carPriceSalt;
					car.upgradePrices [j].handle += carPriceSalt;
					car.upgradePrices [j].nosSpeed += carPriceSalt;
					car.upgradePrices [j].topSpeed += carPriceSalt;
				}
			}
		}
	}
	
	public static string GetMatchTypeName (MatchType t)
	{
		switch (t) {
			case MatchType.Classic:
				return "CLASSIC";
			case MatchType.Elimination:
				return "ELIMINATION";
			case MatchType.OneVsOne:
				return "1 VS 1";
			case MatchType.TimeTrail:
				return "TIME TRAIL";
			case MatchType.TestDrive:
				return "TEST DRIVE";
			// Any other value, such as an integer cast outside the enum, yields an empty string.
			default:
				return string.Empty;
		}
	}
}
