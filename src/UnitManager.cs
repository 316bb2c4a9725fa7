/*
 * Units of measure are keyed by case-sensitive symbol strings. ConversionFactor maps a symbol to a
 * multiplier against a common base per quantity, and returns null for the two temperature scales.
 * GetUnitList maps a category name to a freshly built UnitCategory, whose GetList factory fills
 * the inherited list with the symbols of that category. The file also holds a plain point record
 * and a helper that turns network failure statuses into one of two user-facing messages.
 */
using System;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Given a unit, this class returns its conversion factor, which is used to convert the number into a base unit
    /// </summary>
    public class UnitManager
    {
        /// <summary>
        /// Starts from 1.0, so any symbol without a case, null included, comes back as 1.0. That
        /// also covers base units such as "m³/s" and "l/m²", which the category lists contain but
        /// the switch does not name.
        /// </summary>
        public static double? ConversionFactor(string unit)
        {
            double? factor = 1.0;

            // Keys are matched exactly and are case sensitive: "L" is a volume, "l/..." belongs to
            // apply rates, and "C" differs from "cm".
            switch (unit)
            {
                // Acceleration uses the same factor as "ft". So 10 ft/s² becomes 10 × 0.3048 =
                // 3.048 in metres per second squared.
                case "ft/s²":
                    factor = 0.3048;
                    break;
                // Angles scale to degrees: 100 grad × 0.9 = 90, and 1 rad × 57.295779513 is the
                // same as 180/π.
                case "grad":
                    factor = 0.9;
                    break;
                case "rad":
                    factor = 57.295779513;
                    break;
                // The apply rates scale to litres per square metre: "l/km²" is 0.000001, "cup/m²"
                // is the litres in a cup, and "l/ft²" is 1 / 0.09290304.
                case "cup/ft²":
                    factor = 2.54660184063;
                    break;
                case "cup/in²":
                    factor = 366.710428217365;
                    break;
                case "cup/km²":
                    factor = 0.000000236588;
                    break;
                case "cup/m²":
                    factor = 0.236588;
                    break;
                case "cup/mi²":
                    factor = 0.0000000913467721;
                    break;
                case "cup/yd²":
                    factor = 0.28295576108522;
                    break;
                // The gallon is 3.78541 litres, so "gal/ft²" is 3.78541 / 0.09290304 ≈ 40.746.
                case "gal/ft²":
                    factor = 40.74565097781;
                    break;
                case "gal/in²":
                    factor = 5867.369951469628;
                    break;
                case "gal/km²":
                    factor = 0.00000378541;
                    break;
                case "gal/m²":
                    factor = 3.78541;
                    break;
                case "gal/mi²":
                    factor = 0.000001461549125934;
                    break;
                case "gal/yd²":
                    factor = 4.5272945693341;
                    break;
                case "l/ft²":
                    factor = 10.76386732;
                    break;
                case "l/in²":
                    factor = 1549.99589251;
                    break;
                case "l/km²":
                    factor = 0.000001;
                    break;
                case "l/mi²":
                    factor = 0.0000003861;
                    break;
                case "l/yd²":
                    factor = 1.1959852616583;
                    break;
                case "qt/ft²":
                    factor = 10.186418126387;
                    break;
                case "qt/in²":
                    factor = 1466.8432628653534;
                    break;
                case "qt/km²":
                    factor = 0.000000946353;
                    break;
                case "qt/m²":
                    factor = 0.946353;
                    break;
                case "qt/mi²":
                    factor = 0.000000365387474533;
                    break;
                case "qt/yd²":
                    factor = 1.131824240326158;
                    break;
                // Areas scale to square metres: "ha" is 10000 and "ft²" is 0.3048 squared.
                case "acre":
                    factor = 4046.873;
                    break;
                case "ha":
                    factor = 10000.0;
                    break;
                case "cm²":
                    factor = 0.0001;
                    break;
                case "ft²":
                    factor = 0.09290304;
                    break;
                case "in²":
                    factor = 0.00064516;
                    break;
                case "km²":
                    factor = 1000000.0;
                    break;
                case "mi²":
                    factor = 2589988.0;
                    break;
                case "mm²":
                    factor = 0.000001;
                    break;
                case "yd²":
                    factor = 0.83612736;
                    break;
                // Energies scale to joules ("J" is 1.0). "kWh" is 1000 W × 3600 s = 3,600,000.
                case "Btu":
                    factor = 1055.05585262;
                    break;
                case "cal":
                    factor = 4.1868;
                    break;
                case "J":
                    factor = 1.0;
                    break;
                case "kWh":
                    factor = 3600000.0;
                    break;
                // Flows scale to cubic metres per second. Here "m" means minutes, so "m³/m" is
                // 1/60 and "ft³/m" is 0.028316846592 / 60.
                case "ft³/m":
                    factor = 0.000471947443;
                    break;
                case "ft³/s":
                    factor = 0.02831684658;
                    break;
                case "m³/m":
                    factor = 0.0166666666666667;
                    break;
                case "yd³/m":
                    factor = 0.012742580961;
                    break;
                case "yd³/s":
                    factor = 0.76455485766;
                    break;
                case "gal/m":
                    factor = 0.0000630901964;
                    break;
                case "gal/s":
                    factor = 0.003785411784;
                    break;
                // The gallon volume spread over 86,400 seconds: 0.003785411784 / 86400 ≈ 4.38e-8.
                case "gal/d":
                    factor = 0.0000000438126363889;
                    break;
                // Forces scale to newtons. "kip" is 1000 × "lbf".
                case "dyn":
                    factor = 0.00001;
                    break;
                case "kip":
                    factor = 4448.22161526;
                    break;
                case "lbf":
                    factor = 4.448221615;
                    break;
                // Fuel economy scales to kilometres per litre. "km/gal" is 1 / 3.78541, and "mpg"
                // is 1.609344 / 3.785411784 ≈ 0.42514. So "m" here is the mile, as "m/l" shows.
                case "km/gal":
                    factor = 0.264172052358148;
                    break;
                case "mpg":
                    factor = 0.425143707430272;
                    break;
                case "m/l":
                    factor = 1.609344;
                    break;
                // The milli prefix in "mH" and "mOhm" gives 0.001 against the base henry and ohm.
                case "mH":
                    factor = 0.001;
                    break;
                // Lengths scale to metres: "cm" 0.01, "in" 0.0254, "mi" 1609.344.
                case "cm":
                    factor = 0.01;
                    break;
                case "chain":
                    factor = 20.1168402337;
                    break;
                case "in":
                    factor = 0.0254;
                    break;
                case "km":
                    factor = 1000.0;
                    break;
                case "mi":
                    factor = 1609.344;
                    break;
                case "mm":
                    factor = 0.001;
                    break;
                case "ft":
                    factor = 0.3048;
                    break;
                case "yd":
                    factor = 0.9144;
                    break;
                // Masses scale to kilograms: "gram" 0.001, "lb" 0.45359237, and "ton" is 2000 ×
                // 0.45359237 = 907.18474.
                case "gram":
                    factor = 0.001;
                    break;
                case "tonne":
                    factor = 1000.0;
                    break;
                case "oz":
                    factor = 0.0283495231;
                    break;
                case "lb":
                    factor = 0.45359237;
                    break;
                case "ton":
                    factor = 907.18474;
                    break;
                case "lton":
                    factor = 1016.0469088;
                    break;
                // Money rates scale to amounts per day: "$/hr" × 24, "$/wk" ≈ 1/7, and "$/yr" ≈
                // 1/365.24.
                case "$/hr":
                    factor = 24.0;
                    break;
                case "$/mo":
                    factor = 0.032855109;
                    break;
                case "$/wk":
                    factor = 0.142857142;
                    break;
                case "$/yr":
                    factor = 0.002737925;
                    break;
                // Powers scale to watts. "Btu/hr" is 1055.05585262 / 3600 ≈ 0.29307.
                case "Btu/hr":
                    factor = 0.29307107;
                    break;
                case "Btu/min":
                    factor = 17.58426421;
                    break;
                case "Btu/sec":
                    factor = 1055.05585262;
                    break;
                case "ft-lb/min":
                    factor = 0.0225969658;
                    break;
                case "ft-lb/sec":
                    factor = 1.355817948;
                    break;
                case "hp":
                    factor = 746.0;
                    break;
                case "whp":
                    factor = 746.043;
                    break;
                // Pressures scale to pascals: "bars" 100000, "psi" 6894.757293168, and "ksi" 1000
                // × that.
                case "atmos":
                    factor = 101325.0;
                    break;
                case "bars":
                    factor = 100000.0;
                    break;
                case "ksi":
                    factor = 6894757.293168;
                    break;
                case "psft":
                    factor = 47.88025898;
                    break;
                case "psi":
                    factor = 6894.757293168;
                    break;
                case "mOhm":
                    factor = 0.001;
                    break;
                // Speeds scale to metres per second. "ft/m" is 0.3048 / 60 = 0.00508, "kph" is
                // 1000 / 3600, and "mph" is 1609.344 / 3600 = 0.44704.
                case "ft/m":
                    factor = 0.00508;
                    break;
                case "ft/s":
                    factor = 0.3048;
                    break;
                case "kph":
                    factor = 0.27777777777778;
                    break;
                case "m/m":
                    factor = 0.0166666666666667;
                    break;
                case "mph":
                    factor = 0.44704;
                    break;
                // These keys are given as they stand. "egti" and "k" share 1000.0, and "tsr"
                // shares the "psi" value.
                case "cbr":
                    factor = 262.000777140384;
                    break;
                case "egti":
                    factor = 1000.0;
                    break;
                case "k":
                    factor = 1000.0;
                    break;
                case "tsr":
                    factor = 6894.757293168;
                    break;
                // The two temperature scales return null instead of a multiplier, so a caller
                // cannot scale them by a single factor and has to handle the null.
                case "C":
                    factor = null;
                    break;
                case "K":
                    factor = null;
                    break;
                // Times scale to seconds: "hr" 3600, "wk" 7 × 86400 = 604800.
                case "day":
                    factor = 86400.0;
                    break;
                case "hr":
                    factor = 3600.0;
                    break;
                case "min":
                    factor = 60.0;
                    break;
                // The month is 2629800 / 86400 = 30.4375 days, one twelfth of the 365.25-day "yr"
                // (31557600 s).
                case "mo":
                    factor = 2629800.0;
                    break;
                case "sec":
                    factor = 1.0;
                    break;
                case "wk":
                    factor = 604800.0;
                    break;
                case "yr":
                    factor = 31557600.0;
                    break;
                // Volumes scale to cubic metres ("m³" is 1.0), so "L" is 0.001 and "gal" matches
                // the flow entry "gal/s".
                case "bbl":
                    factor = 158.987294928;
                    break;
                case "cm³":
                    factor = 0.000001;
                    break;
                case "ft³":
                    factor = 0.028316846592;
                    break;
                case "in³":
                    factor = 0.000016387064;
                    break;
                case "m³":
                    factor = 1.0;
                    break;
                case "L":
                    factor = 0.001;
                    break;
                case "yd³":
                    factor = 0.764554857984;
                    break;
                // The key contains a space, so a caller must pass "fl oz" exactly.
                case "fl oz":
                    factor = 0.0295735295625;
                    break;
                case "gal":
                    factor = 0.003785411784;
                    break;
                case "qt":
                    factor = 0.000946353;
                    break;
                case "pint":
                    factor = 0.0004731765;
                    break;
            }

                return factor;

        }


        /// <summary>
        /// Given any of the supported categories, this static method returns a Unit type
        /// This allows a universal lookup service
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static UnitCategory GetUnitList(string key)
        {
            // Matching is exact and case sensitive. Each call returns the result of that
            // category's GetList, which for the category classes shown here is a newly populated
            // instance.
            switch (key)
            {
                case "Acceleration":
                    return AccelerationUnits.GetList();
                case "Angle":
                    return AngleUnits.GetList();
                case "AngularVelocity":
                    return AngularVelocityUnits.GetList();
                case "ApplyRate":
                    return ApplyRateUnits.GetList();
                case "Area":
                    return AreaUnits.GetList();
                case "Current":
                    return CurrentUnits.GetList();
                case "DistressMeasurement":
                    return DistressMeasurementUnits.GetList();
                case "Energy":
                    return EnergyUnits.GetList();
                case "EquipmentRate":
                    return EquipmentRateUnits.GetList();
                case "EquipmentUnits":
                    return EquipmentUnitsUnits.GetList();
                case "Flow":
                    return FlowUnits.GetList();
                case "Force":
                    return ForceUnits.GetList();
                case "FuelConsumption":
                    return FuelConsumptionUnits.GetList();
                case "Impact":
                    return ImpactUnits.GetList();
                case "Inductance":
                    return InductanceUnits.GetList();
                case "Length":
                    return LengthUnits.GetList();
                case "LongLength":
                    return LongLengthUnits.GetList();
                case "LongTime":
                    return LongTimeUnits.GetList();
                case "Mass":
                    return MassUnits.GetList();
                case "MaterialRates":
                    return MaterialRatesUnits.GetList();
                case "Material":
                    return MaterialUnits.GetList();
                case "MoneyRate":
                    return MoneyRateUnits.GetList();
                case "Money":
                    return MoneyUnits.GetList();
                case "Percent":
                    return PercentUnits.GetList();
                case "Power":
                    return PowerUnits.GetList();
                case "Pressure":
                    return PressureUnits.GetList();
                case "Resistance":
                    return ResistanceUnits.GetList();
                case "ShortLength":
                    return ShortLengthUnits.GetList();
                case "ShortTime":
                    return ShortTimeUnits.GetList();
                case "Slope":
                    return SlopeUnits.GetList();
                case "Speed":
                    return SpeedUnits.GetList();
                case "Strength":
                    return StrengthUnits.GetList();
                case "Temperature":
                    return TemperatureUnits.GetList();
                case "TestingMeasurement":
                    return TestingMeasurementUnits.GetList();
                case "Time":
                    return TimeUnits.GetList();
                case "Volume":
                    return VolumeUnits.GetList();
                default:
                    // Unlike ConversionFactor, an unknown key, null included, raises an exception
                    // rather than falling back to a default.
                    throw new MobileException("Unknown unit category");
            }
        }

    }

	public class TimeUnits : UnitCategory
	{
        /// <summary>
        /// The private constructor leaves GetList as the only way to obtain a filled instance.
        /// </summary>
        private TimeUnits()
        {
            
        }

        /// <summary>
        /// Returns a units instance - populated with units that are categorized as Time
        /// </summary>
        /// <returns></returns>
        public static TimeUnits GetList()
        {
            // A new instance is filled on every call, so a caller that changes its list does not
            // affect later calls.
            TimeUnits units = new TimeUnits();
            units.list.Add("day");
            units.list.Add("hr");
            units.list.Add("min");
            units.list.Add("mo");
            units.list.Add("sec");
            units.list.Add("wk");
            units.list.Add("yr");
            return units;
        }
	}
    public class SlopeUnits : UnitCategory
    {
        private SlopeUnits()
        {

        }
        public static SlopeUnits GetList()
        {
            SlopeUnits units=new SlopeUnits();
            // "%" is listed in both this category and ImpactUnits. ConversionFactor has no case
            // for it, so it yields 1.0.
            units.list.Add("%");
            units.list.Add("ft/mi");
            units.list.Add("H/V");
            units.list.Add("in/ft");
            units.list.Add("m/km");
            units.list.Add("V/H");
            return units;
        }
    }
    public class ImpactUnits : UnitCategory
    {
        private ImpactUnits()
        {

        }
        public static ImpactUnits GetList()
        {
            ImpactUnits units=new ImpactUnits();
            units.list.Add("%");
            units.list.Add("Relative");
            units.list.Add("Absolute");
            return units;
        }
    }
    public class FlowUnits : UnitCategory
    {
        private FlowUnits()
        {
        }
        public static FlowUnits GetList()
        {
            FlowUnits units = new FlowUnits();
            units.list.Add("ft³/m");
            units.list.Add("ft³/s");
            units.list.Add("gal/d");
            units.list.Add("gal/m");
            units.list.Add("gal/s");
            units.list.Add("m³/m");
            units.list.Add("m³/s");
            units.list.Add("yd³/m");
            units.list.Add("yd³/s");
            return units;
        }
    }
    	public class ApplyRateUnits : UnitCategory
	{
        private ApplyRateUnits()
        {
        }

        /// <summary>
        /// Returns a units instance - populated with units that are categorized as apply rate
        /// </summary>
        /// <returns></returns>
        public static ApplyRateUnits GetList()
        {
            ApplyRateUnits units = new ApplyRateUnits();
            units.list.Add("cup/ft²");
            units.list.Add("cup/in²");
            units.list.Add("cup/km²");
            units.list.Add("cup/m²");
            units.list.Add("cup/mi²");
            units.list.Add("cup/yd²");
            units.list.Add("gal/ft²");
            units.list.Add("gal/in²");
            units.list.Add("gal/km²");
            units.list.Add("gal/m²");
            units.list.Add("gal/mi²");
            units.list.Add("gal/yd²");
            units.list.Add("l/ft²");
            units.list.Add("l/in²");
            units.list.Add("l/km²");
            units.list.Add("l/m²");
            units.list.Add("l/mi²");
            units.list.Add("l/yd²");
            units.list.Add("qt/ft²");
            units.list.Add("qt/in²");
            units.list.Add("qt/km²");
            units.list.Add("qt/m²");
            units.list.Add("qt/mi²");
            units.list.Add("qt/yd²");
            return units;
        }
	}
    /// <summary>
    /// A mutable value holder with an X and Y coordinate and a BreakFollows flag, all set together
    /// by the constructor.
    /// </summary>
    public class LinearPoints
    {
        private double x;
        public double X
        {
            get { return x; }
            set { x = value; }
        }
        private double y;
        public double Y
        {
            get { return y; }
            set { y = value; }
        }
        private Boolean breakFollows;
        public Boolean BreakFollows
        {
            get { return breakFollows; }
            set { breakFollows = value; }
        }
        public LinearPoints(double x, double y, Boolean breakFollows)
        {
            this.x = x;
            this.y = y;
            this.breakFollows = breakFollows;
        }
   }
    /// <summary>
    /// It does not derive from Exception; it only offers the static Parse, which turns a
    /// System.Net.WebException into display text.
    /// </summary>
    public class WebException
    {
        /// <summary>
        /// Parse core error status into a more consumable Exception
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public static string Parse(System.Net.WebException error)
        {
            // Reads error.Status directly, so a null error throws before any message is chosen.
            switch (error.Status)
            {
                // Failure in Name Resolution or Connection. No Signal could be the answer
                case System.Net.WebExceptionStatus.NameResolutionFailure:
                case System.Net.WebExceptionStatus.ConnectFailure:
                case System.Net.WebExceptionStatus.ProtocolError:
                case System.Net.WebExceptionStatus.TrustFailure:
                case System.Net.WebExceptionStatus.SecureChannelFailure:
                case System.Net.WebExceptionStatus.ServerProtocolViolation:
                case System.Net.WebExceptionStatus.ProxyNameResolutionFailure:
                    return "Unable to connect to the mobile server.";
                // Failure in Send or Receive plus some strange errors
                case System.Net.WebExceptionStatus.ReceiveFailure:
                case System.Net.WebExceptionStatus.SendFailure:
                case System.Net.WebExceptionStatus.PipelineFailure:
                case System.Net.WebExceptionStatus.RequestCanceled:
                case System.Net.WebExceptionStatus.ConnectionClosed:
                case System.Net.WebExceptionStatus.KeepAliveFailure:
                case System.Net.WebExceptionStatus.Pending:
                case System.Net.WebExceptionStatus.Timeout:
                    return "Lost connection with mobile server.";

                // Catch all other unknown errors
                default:
                    return "Unable to connect to the mobile server.";
            }
        }
    }
}
