/*
 * Holds the stability-calculation parameters that FillXmlInputFromDamUi passes to the engine, and
 * the enums it sends as member names. A new SlipCircleDefinition takes the zero members, Automatic
 * and OnBoundaryLines, which equal the Settings defaults. Its counts and distances start at 0, not
 * at the Settings defaults of 5, 1 and 0.5.
 */
namespace Quarovan.Dam.Data
{
    /// <summary>
    /// Members are sent to the engine by name through ToString, so renaming a member changes the
    /// engine input.
    /// </summary>
    public enum MStabZonesType
    {
        NoZones,
        ZoneAreas
    }

    /// <summary>
    /// Automatic is the zero member and therefore the value of an unset field.
    /// </summary>
    public enum GridSizeDetermination
    {
        Automatic,
        Specified
    }

    public enum TangentLinesDefinition
    {
        OnBoundaryLines,
        Specified
    }

    /// <summary>
    /// The parameters of the stability calculations.
    /// </summary>
    public class MStabParameters
    {
        /// <summary>
        /// Creates the definition up front so that SlipCircleDefinition is not null for code that
        /// reads through it. A null can still be assigned through the public setter.
        /// </summary>
        public MStabParameters()
        {
            this.SlipCircleDefinition = new SlipCircleDefinition();
        }

        public MStabZonesType ZonesType { get; set; }

        public SlipCircleDefinition SlipCircleDefinition { get; set; }
    }

    /// <summary>
    /// The grids and tangent lines in which the slip circles are searched.
    /// </summary>
    public class SlipCircleDefinition
    {
        /// <summary>
        /// The counts and distances below are plain fields with no range checks; zero or negative
        /// values are passed on unchanged.
        /// </summary>
        public GridSizeDetermination GridSizeDetermination { get; set; }

        public TangentLinesDefinition UpliftVanTangentLinesDefinition { get; set; }

        public double UpliftVanTangentLinesDistance { get; set; }

        public int UpliftVanLeftGridVerticalPointCount { get; set; }

        public double UpliftVanLeftGridVerticalPointDistance { get; set; }

        public int UpliftVanLeftGridHorizontalPointCount { get; set; }

        public double UpliftVanLeftGridHorizontalPointDistance { get; set; }

        public int UpliftVanRightGridVerticalPointCount { get; set; }

        public double UpliftVanRightGridVerticalPointDistance { get; set; }

        public int UpliftVanRightGridHorizontalPointCount { get; set; }

        public double UpliftVanRightGridHorizontalPointDistance { get; set; }

        public TangentLinesDefinition BishopTangentLinesDefinition { get; set; }

        public double BishopTangentLinesDistance { get; set; }

        public int BishopGridVerticalPointCount { get; set; }

        public double BishopGridVerticalPointDistance { get; set; }

        public int BishopGridHorizontalPointCount { get; set; }

        public double BishopGridHorizontalPointDistance { get; set; }
    }
}
