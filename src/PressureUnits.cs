namespace QuateRio.Mobile.Core
{
  /// <summary>
  /// PressureUnits 
  /// </summary>
  public class PressureUnits : UnitCategory
  {
    //Do not allow public instantiation
    PressureUnits()
    {
    }

    /// <summary>
    /// Method to get list.
    /// </summary>
    /// <returns>A list object.</returns>
    public static PressureUnits GetList()
    {
      // The list holds only unit names, in this fixed order, with no conversion factors.
      PressureUnits units = new PressureUnits();

      //Add every single unit we have here for the hardcoded list
      units.list.Add("atmos");
      units.list.Add("bars");
      units.list.Add("ksi");
      units.list.Add("Pa");
      units.list.Add("psft");
      units.list.Add("psi");

      return units;
    }
  }
}
