/*
 * Fills the inherited unit list with volume units, each holding a factor equal to the number of
 * litres in one of that unit, e.g. 1000 for m³. The list is built in the constructor, so every new
 * instance starts complete.
 */
namespace QuateRio.Mobile.Core
{
  /// <summary>
  /// This is a UnitType lookup for the volume unit type.
  /// l is the base.
  /// </summary>
  public class VolumeType : UnitType
  {
    /// <summary>
    /// Constructor initializes base class
    /// </summary>
    public VolumeType()
    {
      FillUnitList();
    }

    private void FillUnitList()
    {
      Unit unit;
      unit = new Unit();
      unit.Name = "l";
      // Only the litre sets IsBase; every other unit leaves it at its default.
      unit.IsBase = true;
      unit.ConversionFactor = 1;
      units.Add(unit);

      unit = new Unit();
      unit.Name = "cm³";
      unit.ConversionFactor = .001;
      units.Add(unit);

      unit = new Unit();
      unit.Name = "ft³";
      // Equals 1728 cubic inches: 1728 × .016387064 = 28.316846592.
      unit.ConversionFactor = 28.316846592;
      units.Add(unit);

      unit = new Unit();
      unit.Name = "in³";
      unit.ConversionFactor = .016387064;
      units.Add(unit);

      unit = new Unit();
      unit.Name = "m³";
      unit.ConversionFactor = 1000;
      units.Add(unit);

      unit = new Unit();
      unit.Name = "yd³";
      // Equals 27 cubic feet: 27 × 28.316846592 = 764.554857984.
      unit.ConversionFactor = 764.554857984;
      units.Add(unit);

      unit = new Unit();
      unit.Name = "fl oz";
      // Equals one gallon divided by 128: 3.785411784 / 128 = .0295735295625.
      unit.ConversionFactor = .0295735295625;
      units.Add(unit);

      unit = new Unit();
      unit.Name = "gal";
      // Equals 231 cubic inches: 231 × .016387064 = 3.785411784.
      unit.ConversionFactor = 3.785411784;
      units.Add(unit);

      unit = new Unit();
      unit.Name = "qt";
      // Equals one gallon divided by 4.
      unit.ConversionFactor = .946352946;
      units.Add(unit);

      unit = new Unit();
      unit.Name = "pint";
      unit.ConversionFactor = .4731765;
      units.Add(unit);
    }
  }
}
