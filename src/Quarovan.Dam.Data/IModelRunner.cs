namespace Quarovan.Dam.Data
{
    /// <summary>
    /// A runner that processes the time series of a project; a ModelRunner hands its work to one.
    /// </summary>
    public interface IModelRunner
    {
        string WorkingPath { get; set; }

        double WaterLevelOffset { get; set; }

        string StabilityExePath { get; set; }

        string PipingWorkingPath { get; set; }

        bool UseMStabForCalculation { get; set; }

        string StabilityWorkingPath { get; set; }

        CalculationParameters CalculationParameters { get; set; }

        TimeSerieCollection InputTimeSeriesCollection { get; set; }

        /// <summary>
        /// Gets or sets the collection that the runner adds its results to.
        /// </summary>
        TimeSerieCollection OutputTimeSeriesCollection { get; set; }

        DamProjectData ProjectData { get; set; }

        /// <summary>
        /// Gets or sets the names of the locations to handle, comma separated; empty means all.
        /// </summary>
        string Filter { get; set; }

        void Run();
    }
}
