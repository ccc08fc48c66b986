/*
 * Provides the runner settings as read-only, application-scoped values. Each one comes from the
 * applicationSettings section of the config file, or from its default string when the file leaves
 * it out. The string is converted to the property's type: "False" becomes a bool, "0.5" a double,
 * and "Automatic" the enum member of that name. The slip-circle settings match
 * SlipCircleDefinition's properties one for one, and their enum defaults equal the zero members of
 * those enums.
 */
namespace Quarovan.Dam.Application.Live.Properties
{
    using System.Configuration;
    using Quarovan.Dam.Data;

    /// <summary>
    /// The settings that the runners read; the config file's applicationSettings may overrule the defaults.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// One shared instance, wrapped by Synchronized so that concurrent reads of the settings
        /// collection are serialized.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Every caller gets the same instance, so values are loaded once and then shared.
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// ApplicationScopedSetting gives the property no setter; the value can be changed only in
        /// the config file, not at run time.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("Stability")]
        public string StabilityWorkingPath
        {
            get { return (string)this["StabilityWorkingPath"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("Piping")]
        public string PipingWorkingPath
        {
            get { return (string)this["PipingWorkingPath"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("MStab.exe")]
        public string MStabExePath
        {
            get { return (string)this["MStabExePath"]; }
        }

        /// <summary>
        /// The default string "False" is converted to the bool false; a config value must also be a
        /// bool string, or the conversion fails when the setting is read.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("False")]
        public bool UseMStabForCalculation
        {
            get { return (bool)this["UseMStabForCalculation"]; }
        }

        /// <summary>
        /// The default "0" gives an offset of 0.0, so by default water levels are used unchanged.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("0")]
        public double WaterLevelOffset
        {
            get { return (double)this["WaterLevelOffset"]; }
        }

        /// <summary>
        /// The default is parsed by enum member name, so renaming GridSizeDetermination.Automatic
        /// would break this default as well as any config value that uses the old name.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("Automatic")]
        public GridSizeDetermination SlipCircleGridSizeDetermination
        {
            get { return (GridSizeDetermination)this["SlipCircleGridSizeDetermination"]; }
        }

        /// <summary>
        /// OnBoundaryLines is the zero member of TangentLinesDefinition, so this default equals the
        /// value a new SlipCircleDefinition starts with.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("OnBoundaryLines")]
        public TangentLinesDefinition SlipCircleUpliftVanTangentLinesDefinition
        {
            get { return (TangentLinesDefinition)this["SlipCircleUpliftVanTangentLinesDefinition"]; }
        }

        /// <summary>
        /// A double default of 0.5; the other slip-circle distances default to 1 and the point
        /// counts to 5.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("0.5")]
        public double SlipCircleUpliftVanTangentLinesDistance
        {
            get { return (double)this["SlipCircleUpliftVanTangentLinesDistance"]; }
        }

        /// <summary>
        /// Point counts are ints, so a config value such as "5.0" fails to convert, while the
        /// distance settings accept fractions.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("5")]
        public int SlipCircleUpliftVanLeftGridVerticalPointCount
        {
            get { return (int)this["SlipCircleUpliftVanLeftGridVerticalPointCount"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("1")]
        public double SlipCircleUpliftVanLeftGridVerticalPointDistance
        {
            get { return (double)this["SlipCircleUpliftVanLeftGridVerticalPointDistance"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("5")]
        public int SlipCircleUpliftVanLeftGridHorizontalPointCount
        {
            get { return (int)this["SlipCircleUpliftVanLeftGridHorizontalPointCount"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("1")]
        public double SlipCircleUpliftVanLeftGridHorizontalPointDistance
        {
            get { return (double)this["SlipCircleUpliftVanLeftGridHorizontalPointDistance"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("5")]
        public int SlipCircleUpliftVanRightGridVerticalPointCount
        {
            get { return (int)this["SlipCircleUpliftVanRightGridVerticalPointCount"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("1")]
        public double SlipCircleUpliftVanRightGridVerticalPointDistance
        {
            get { return (double)this["SlipCircleUpliftVanRightGridVerticalPointDistance"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("5")]
        public int SlipCircleUpliftVanRightGridHorizontalPointCount
        {
            get { return (int)this["SlipCircleUpliftVanRightGridHorizontalPointCount"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("1")]
        public double SlipCircleUpliftVanRightGridHorizontalPointDistance
        {
            get { return (double)this["SlipCircleUpliftVanRightGridHorizontalPointDistance"]; }
        }

        /// <summary>
        /// The Bishop settings repeat the Uplift-Van pattern with one grid instead of a left and a
        /// right grid; each default has the same value as its Uplift-Van counterpart.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("OnBoundaryLines")]
        public TangentLinesDefinition SlipCircleBishopTangentLinesDefinition
        {
            get { return (TangentLinesDefinition)this["SlipCircleBishopTangentLinesDefinition"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("0.5")]
        public double SlipCircleBishopTangentLinesDistance
        {
            get { return (double)this["SlipCircleBishopTangentLinesDistance"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("5")]
        public int SlipCircleBishopGridVerticalPointCount
        {
            get { return (int)this["SlipCircleBishopGridVerticalPointCount"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("1")]
        public double SlipCircleBishopGridVerticalPointDistance
        {
            get { return (double)this["SlipCircleBishopGridVerticalPointDistance"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("5")]
        public int SlipCircleBishopGridHorizontalPointCount
        {
            get { return (int)this["SlipCircleBishopGridHorizontalPointCount"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("1")]
        public double SlipCircleBishopGridHorizontalPointDistance
        {
            get { return (double)this["SlipCircleBishopGridHorizontalPointDistance"]; }
        }
    }
}
