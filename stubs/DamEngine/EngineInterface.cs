// Stand-in for the DAM calculation engine. It does not run the real stability and piping kernels:
// for each water level it gives (DikeTopLevel - PolderLevel) / (level - PolderLevel) as the factor.
namespace Quarovan.DamEngine.Interface
{
    using System;
    using System.Globalization;
    using System.Linq;
    using Quarovan.DamEngine.Io;
    using Quarovan.DamEngine.Io.XmlInput;
    using Quarovan.DamEngine.Io.XmlOutput;

    /// <summary>
    /// Validates and runs one engine input.
    /// </summary>
    public class EngineInterface
    {
        private readonly Input input;

        public EngineInterface(string inputXml)
        {
            this.input = DamXmlSerialization.LoadInputFromXmlString(inputXml);
        }

        /// <summary>
        /// Returns an empty string when the input can be calculated, else what is wrong with it.
        /// </summary>
        public string Validate()
        {
            if (this.input.Locations.Count == 0)
            {
                return "No location is selected.";
            }

            return string.Join(Environment.NewLine, this.input.Locations
                .Where(location => location.DikeTopLevel <= location.PolderLevel)
                .Select(location => string.Format(
                    CultureInfo.InvariantCulture,
                    "Location {0}: the dike top level {1} is not above the polder level {2}.",
                    location.Name, location.DikeTopLevel, location.PolderLevel)));
        }

        /// <summary>
        /// Calculates a factor series for each location from its water levels; returns the output as XML.
        /// </summary>
        public string Run()
        {
            var output = new Output();
            var parameterId = (this.input.FailureMechanismSystemType == "Piping" ? "Piping" + this.input.PipingModelType : this.input.FailureMechanismSystemType) + "Factor";
            foreach (var location in this.input.Locations)
            {
                var waterLevels = this.input.TimeSeries.FirstOrDefault(serie => serie.ParameterId == "WaterLevel"
                    && (serie.LocationId == location.Name || location.Sensors.Contains(serie.LocationId)));
                if (waterLevels == null)
                {
                    output.Results.CalculationMessages.Add(new Message
                        {
                            MessageType = MessageMessageType.MessageError,
                            Message1 = "Location " + location.Name + ": no water level series found."
                        });
                    continue;
                }

                var factors = new TimeSerie
                    {
                        Type = waterLevels.Type,
                        LocationId = location.Name,
                        ParameterId = parameterId,
                        TimeStepUnit = waterLevels.TimeStepUnit,
                        TimeStepMultiplier = waterLevels.TimeStepMultiplier,
                        StartDateTime = waterLevels.StartDateTime,
                        EndDateTime = waterLevels.EndDateTime,
                        MissVal = waterLevels.MissVal,
                        Units = "-"
                    };
                factors.Entries.AddRange(waterLevels.Entries.Select(entry => new TimeSerieEntry
                    {
                        DateTime = entry.DateTime,
                        Value = entry.Value.Equals(waterLevels.MissVal) || entry.Value <= location.PolderLevel
                            ? waterLevels.MissVal
                            : (location.DikeTopLevel - location.PolderLevel) / (entry.Value - location.PolderLevel),
                        Flag = entry.Flag
                    }));
                output.Results.TimeSeries.Add(factors);
                output.Results.CalculationMessages.Add(new Message
                    {
                        MessageType = MessageMessageType.MessageInformation,
                        Message1 = "Location " + location.Name + ": " + parameterId + " calculated for " + factors.Entries.Count + " time steps."
                    });
            }

            return DamXmlSerialization.SaveOutputAsXmlString(output);
        }
    }
}
