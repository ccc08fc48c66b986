/*
 * Copies the series of the engine's XML output into the project's own TimeSerie and TimeSerieEntry
 * objects. A new TimeSerieCollection is built and then replaces the project's
 * OutputTimeSerieCollection as a whole.
 */
namespace Quarovan.Dam.Data.DamEngineIo
{
    using System.Linq;
    using Quarovan.DamEngine.Io.XmlOutput;

    /// <summary>
    /// Puts the engine output into the project data.
    /// </summary>
    public static class FillDamUiFromXmlOutput
    {
        /// <summary>
        /// Replaces the project's output series with those of the engine output.
        /// </summary>
        public static void AddOutputToDamProjectData(DamProjectData damProjectData, Output output)
        {
            // A new collection, so earlier output is replaced and not merged with.
            var outputTimeSerieCollection = new TimeSerieCollection();
            foreach (var serie in output.Results.TimeSeries)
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
                // Entries are copied into new objects, so the project shares no entry instances
                // with the engine output.
                timeSerie.Entries.AddRange(serie.Entries.Select(entry => new TimeSerieEntry { DateTime = entry.DateTime, Value = entry.Value, Flag = entry.Flag }));
                outputTimeSerieCollection.Series.Add(timeSerie);
            }

            // Assigned only after every series is copied, so an exception in the loop leaves the
            // previous output in place.
            damProjectData.OutputTimeSerieCollection = outputTimeSerieCollection;
        }
    }
}
