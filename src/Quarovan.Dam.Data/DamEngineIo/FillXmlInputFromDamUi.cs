/*
 * Builds the engine's Input object from a DamProjectData. It reads the current calculation
 * specification and its slip-circle definition, then copies the selected locations and all input
 * series. Enums are passed on as their member names. Only jobs whose Run flag is set contribute
 * locations, while every series of InputTimeSerieCollection is copied regardless of location.
 * FillDamUiFromXmlOutput does the reverse step for the engine's output series.
 */
namespace Quarovan.Dam.Data.DamEngineIo
{
    using System.Linq;
    using Quarovan.DamEngine.Io.XmlInput;

    /// <summary>
    /// Creates the engine input from the project data.
    /// </summary>
    public static class FillXmlInputFromDamUi
    {
        /// <summary>
        /// Creates the input for the current specification, the selected locations, the sensors and the input series.
        /// </summary>
        public static Input CreateInput(DamProjectData damProjectData)
        {
            // The chain through CurrentSpecification and its MStab parameters relies on
            // constructors that create each part. A null set later through a public setter, such
            // as MStabParameters or SlipCircleDefinition, would throw here.
            var specification = damProjectData.DamProjectCalculationSpecification.CurrentSpecification;
            var slipCircle = specification.FailureMechanismeParamatersMStab.MStabParameters.SlipCircleDefinition;
            // Enum values become their names; for example, PipingModelType.Sellmeijer is passed as
            // "Sellmeijer". Renaming an enum member therefore changes the engine input. Sensors is
            // copied with ToList, so the input does not share the project's list.
            var input = new Input
                {
                    FailureMechanismSystemType = specification.FailureMechanismSystemType.ToString(),
                    PipingModelType = specification.PipingModelType.ToString(),
                    MaxCalculationCores = damProjectData.MaxCalculationCores,
                    StabilityParameters = new InputStabilityParameters
                        {
                            GridSizeDetermination = slipCircle.GridSizeDetermination.ToString(),
                            UpliftVanTangentLinesDefinition = slipCircle.UpliftVanTangentLinesDefinition.ToString(),
                            UpliftVanTangentLinesDistance = slipCircle.UpliftVanTangentLinesDistance,
                            UpliftVanLeftGridVerticalPointCount = slipCircle.UpliftVanLeftGridVerticalPointCount,
                            UpliftVanLeftGridVerticalPointDistance = slipCircle.UpliftVanLeftGridVerticalPointDistance,
                            UpliftVanLeftGridHorizontalPointCount = slipCircle.UpliftVanLeftGridHorizontalPointCount,
                            UpliftVanLeftGridHorizontalPointDistance = slipCircle.UpliftVanLeftGridHorizontalPointDistance,
                            UpliftVanRightGridVerticalPointCount = slipCircle.UpliftVanRightGridVerticalPointCount,
                            UpliftVanRightGridVerticalPointDistance = slipCircle.UpliftVanRightGridVerticalPointDistance,
                            UpliftVanRightGridHorizontalPointCount = slipCircle.UpliftVanRightGridHorizontalPointCount,
                            UpliftVanRightGridHorizontalPointDistance = slipCircle.UpliftVanRightGridHorizontalPointDistance,
                            BishopTangentLinesDefinition = slipCircle.BishopTangentLinesDefinition.ToString(),
                            BishopTangentLinesDistance = slipCircle.BishopTangentLinesDistance,
                            BishopGridVerticalPointCount = slipCircle.BishopGridVerticalPointCount,
                            BishopGridVerticalPointDistance = slipCircle.BishopGridVerticalPointDistance,
                            BishopGridHorizontalPointCount = slipCircle.BishopGridHorizontalPointCount,
                            BishopGridHorizontalPointDistance = slipCircle.BishopGridHorizontalPointDistance
                        },
                    Sensors = damProjectData.Sensors.ToList()
                };

            // SelectedLocationJobs builds a new filtered list on each read, so the Run flags are
            // sampled once, here.
            foreach (var location in damProjectData.SelectedLocationJobs.Select(job => job.Location))
            {
                // Each location's sensor names are copied into a new list; StabilityZoneType is
                // passed as a name such as "ZoneAreas".
                input.Locations.Add(new InputLocation
                    {
                        Name = location.Name,
                        DikeTopLevel = location.DikeTopLevel,
                        PolderLevel = location.PolderLevel,
                        StabilityZoneType = location.StabilityZoneType.ToString(),
                        Sensors = location.Sensors.ToList()
                    });
            }

            // Here TimeSerie is the engine's series; each one copies a series of the project.
            foreach (var serie in damProjectData.InputTimeSerieCollection.Series)
            {
                var timeSerie = new TimeSerie
                    {
                        Type = serie.Type,
                        LocationId = serie.LocationId,
                        ParameterId = serie.ParameterId,
                        TimeStepUnit = serie.TimeStepUnit,
                        TimeStepMultiplier = serie.TimeStepMultiplier,
                        StartDateTime = serie.StartDateTime,
                        EndDateTime = serie.EndDateTime,
                        MissVal = serie.MissVal,
                        Units = serie.Units
                    };
                // Entries are copied one by one, so the engine input shares no entry objects with
                // the project.
                timeSerie.Entries.AddRange(serie.Entries.Select(entry => new TimeSerieEntry { DateTime = entry.DateTime, Value = entry.Value, Flag = entry.Flag }));
                input.TimeSeries.Add(timeSerie);
            }

            // Locations follow the order of the jobs, and series follow the order of the input
            // collection.
            return input;
        }
    }
}
