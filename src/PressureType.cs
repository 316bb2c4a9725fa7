namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Pressure units, each with a factor that converts one unit into pascals.
    /// </summary>
    public class PressureType : UnitType
    {
        public PressureType()
        {
            FillUnitList();
        }

        private void FillUnitList()
        {
            // pascal (this unit is the base unit)
            Unit u = new Unit();
            u.Name = "Pa";
            u.IsBase = true;
            u.ConversionFactor = 1.0;
            units.Add(u);

            //atmospheres
            u = new Unit();
            u.Name = "atmos";
            // One unit times its factor gives pascals; for example 2 atmos is 2 × 101325 = 202650
            // Pa.
            u.ConversionFactor = 101325.0;
            units.Add(u);

            //bars
            u = new Unit();
            u.Name = "bars";
            u.ConversionFactor = 100000;
            units.Add(u);

            u = new Unit();
            u.Name = "ksi";
            u.ConversionFactor = 6.894757293168E+06;
            units.Add(u);

            u = new Unit();
            u.Name = "psft";
            u.ConversionFactor = 47.88025898;
            units.Add(u);

            u = new Unit();
            u.Name = "psi";
            u.ConversionFactor = 6894.757293168;
            units.Add(u);
        }
    }
}
