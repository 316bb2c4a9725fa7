/*
 * Builds the list of length units a UnitType converts between, filling the inherited units list
 * once from the constructor, with metres as the only base unit.
 */
namespace QuateRio.Mobile.Core
{
	public class LengthType : UnitType
	{
		
		public LengthType()
		{
            FillUnitList();
		}

		private void FillUnitList()
		{
 
			// Only m is flagged IsBase with factor 1.0. Every other factor is that unit's length
			// in metres: ft is 0.3048 and yd is 0.9144, exactly three times as large.
			Unit unit = new Unit();
			unit.Name = "m";
			unit.IsBase = true;
			unit.ConversionFactor = 1.0;
			units.Add(unit);
			
			unit = new Unit();
			unit.Name = "cm";
			unit.ConversionFactor = 0.01;
			units.Add(unit);
			
			unit = new Unit();
			unit.Name = "chain";
			unit.ConversionFactor = 20.1168402337;
			units.Add(unit);
			
			unit = new Unit();
			unit.Name = "in";
			unit.ConversionFactor = 0.0254;
			units.Add(unit);
			
			unit = new Unit();
			unit.Name = "km";
			unit.ConversionFactor = 1000.0;
			units.Add(unit);
			
			unit = new Unit();
			unit.Name = "mi";
			unit.ConversionFactor = 1609.344;
			units.Add(unit);
			
			unit = new Unit();
			unit.Name = "mm";
			unit.ConversionFactor = 0.001;
			units.Add(unit);
			
			unit = new Unit();
			unit.Name = "ft";
			unit.ConversionFactor = 0.3048;
			units.Add(unit);
			
			unit = new Unit();
			unit.Name = "yd";
			unit.ConversionFactor = 0.9144;
			units.Add(unit);
 		}
	}
}
