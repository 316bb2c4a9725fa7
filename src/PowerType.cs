/*
 * Builds the list of power units a UnitType converts between, with watts as the only base unit at
 * factor 1.0.
 */
namespace QuateRio.Mobile.Core
{
	public class PowerType : UnitType
	{
		
		public PowerType()
		{
			FillUnitList();
		}

		private void FillUnitList()
		{
 
			Unit unit = new Unit();
			unit.Name = "W";
			unit.IsBase = true;
			unit.ConversionFactor = 1.0;
			units.Add(unit);
			
			// Each factor is the unit's power in watts; Btu/min is 60 times Btu/hr, because 60 ×
			// 0.29307107 ≈ 17.58426.
			unit = new Unit();
			unit.Name = "Btu/hr";
			unit.ConversionFactor = 0.29307107;
			units.Add(unit);
			
			unit = new Unit();
			unit.Name = "Btu/min";
			unit.ConversionFactor = 17.58426421;
			units.Add(unit);
			
			unit = new Unit();
			unit.Name = "Btu/sec";
			unit.ConversionFactor = 1055.05585262;
			units.Add(unit);
			
			unit = new Unit();
			unit.Name = "ft-lb/min";
			unit.ConversionFactor = 0.0225969658;
			units.Add(unit);
			
			unit = new Unit();
			unit.Name = "ft-lb/sec";
			unit.ConversionFactor = 1.355817948;
			units.Add(unit);
			
			unit = new Unit();
			unit.Name = "hp";
			unit.ConversionFactor = 746.0;
			units.Add(unit);
			
			unit = new Unit();
			unit.Name = "whp";
			unit.ConversionFactor = 746.043;
			units.Add(unit);
			

		}
	}
}
