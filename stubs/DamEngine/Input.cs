// Stand-in for the DAM calculation engine: the XML input that it reads.
namespace Quarovan.DamEngine.Io.XmlInput
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The engine's input: what to calculate, for which locations, from which series.
    /// </summary>
    public class Input
    {
        /// <summary>
        /// StabilityInner, StabilityOuter or Piping.
        /// </summary>
        public string FailureMechanismSystemType;

        /// <summary>
        /// Bligh, Sellmeijer or Wti.
        /// </summary>
        public string PipingModelType;

        public int MaxCalculationCores;

        public InputStabilityParameters StabilityParameters = new InputStabilityParameters();

        public List<InputLocation> Locations = new List<InputLocation>();

        public List<string> Sensors = new List<string>();

        public List<TimeSerie> TimeSeries = new List<TimeSerie>();
    }

    public class InputLocation
    {
        public string Name;

        public double DikeTopLevel;

        public double PolderLevel;

        public string StabilityZoneType;

        public List<string> Sensors = new List<string>();
    }

    /// <summary>
    /// The slip circle grids and tangent lines of the stability calculations.
    /// </summary>
    public class InputStabilityParameters
    {
        public string GridSizeDetermination;
        public string UpliftVanTangentLinesDefinition;
        public double UpliftVanTangentLinesDistance;
        public int UpliftVanLeftGridVerticalPointCount;
        public double UpliftVanLeftGridVerticalPointDistance;
        public int UpliftVanLeftGridHorizontalPointCount;
        public double UpliftVanLeftGridHorizontalPointDistance;
        public int UpliftVanRightGridVerticalPointCount;
        public double UpliftVanRightGridVerticalPointDistance;
        public int UpliftVanRightGridHorizontalPointCount;
        public double UpliftVanRightGridHorizontalPointDistance;
        public string BishopTangentLinesDefinition;
        public double BishopTangentLinesDistance;
        public int BishopGridVerticalPointCount;
        public double BishopGridVerticalPointDistance;
        public int BishopGridHorizontalPointCount;
        public double BishopGridHorizontalPointDistance;
    }

    /// <summary>
    /// A time series, in the input and in the output.
    /// </summary>
    public class TimeSerie
    {
        public string Type;
        public string LocationId;
        public string ParameterId;
        public string TimeStepUnit;
        public int TimeStepMultiplier;
        public DateTime StartDateTime;
        public DateTime EndDateTime;
        public double MissVal;
        public string Units;
        public List<TimeSerieEntry> Entries = new List<TimeSerieEntry>();
    }

    public class TimeSerieEntry
    {
        public DateTime DateTime;
        public double Value;
        public int Flag;
    }
}
