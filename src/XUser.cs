using UnityEngine;

/// <summary>
/// The player's cars as the race needs them: base values of the config plus upgrade levels times
/// the per-level steps, as UpgradeCarDlg shows them.
/// </summary>
public class XUser
{
	public static XUser instance;

	public class CarData
	{
		public int index;
		public string carName;
		public XGameConfigs.CarRange carRange;
		public float TopSpeed;
		public float Acc;
		public float Handle;
		public float NosSpeed;
		public Color color;

		public CarData(int carIdx, int topSpeedLv, int accLv, int nosSpeedLv, int handleLv, Color carColor)
		{
			XGameConfigs cfg = XGameConfigs.instance;
			XGameConfigs.Car car = cfg.cars[carIdx];
			index = carIdx;
			carName = car.name;
			carRange = car.carRangeId;
			TopSpeed = car.topSpeed + topSpeedLv * cfg.topSpeedPerLevel;
			Acc = car.acc + accLv * cfg.accPerLevel;
			NosSpeed = car.nosSpeed + nosSpeedLv * cfg.nosSpeedPerLevel;
			Handle = car.handle + handleLv * cfg.handlePerLevel;
			color = carColor;
		}

		public CarData(XGameConfigs.Racer racer)
			: this(racer.carIndex, racer.topSpdLevel, racer.accLevel, racer.nosSpdLevel, racer.handleLevel, racer.carColor)
		{
		}
	}

	public XUser()
	{
		instance = this;
	}

	/// <summary>
	/// A colour state 0..8 picks a paint of XGlobal.carColors; any other keeps the car's own colour.
	/// </summary>
	public CarData GetCarData(int carIdx)
	{
		int state = LocalDB.getCarCurSTATE(carIdx, LocalDB.UpStateCar.COLOR);
		Color[] colors = XGlobal.instance.carColors;
		Color color = (state >= 0 && state < colors.Length) ? colors[state] : XGameConfigs.instance.cars[carIdx].color;
		return new CarData(carIdx, LocalDB.getCarTopSpeedLevel(carIdx), LocalDB.getCarAccLevel(carIdx),
			LocalDB.getCarNosSpeedLevel(carIdx), LocalDB.getCarHandleLevel(carIdx), color);
	}
}
