namespace Quarovan.Dam.Data
{
    using System.Collections.Generic;
    using System.Linq;

    public enum DamProjectType
    {
        Dam
    }

    public enum FailureMechanismSystemType
    {
        StabilityInner,
        StabilityOuter,
        Piping
    }

    public enum PipingModelType
    {
        Bligh,
        Sellmeijer,
        Wti
    }

    /// <summary>
    /// A DAM project: its locations as read from the .damx file, and what a calculation run adds to them.
    /// </summary>
    public class DamProjectData
    {
        private readonly List<Location> locations = new List<Location>();
        private readonly List<LocationJob> locationJobs = new List<LocationJob>();
        private readonly List<string> sensors = new List<string>();
        private readonly DamProjectCalculationSpecification damProjectCalculationSpecification = new DamProjectCalculationSpecification();

        /// <summary>
        /// Gets or sets the version of the program that wrote the project.
        /// </summary>
        public string Version { get; set; }

        public List<Location> Locations
        {
            get { return this.locations; }
        }

        /// <summary>
        /// Gets the jobs, one for each location to calculate.
        /// </summary>
        public List<LocationJob> LocationJobs
        {
            get { return this.locationJobs; }
        }

        /// <summary>
        /// Gets the jobs that are set to run.
        /// </summary>
        public List<LocationJob> SelectedLocationJobs
        {
            get { return this.locationJobs.Where(job => job.Run).ToList(); }
        }

        /// <summary>
        /// Gets the names of all sensors of the project, each once.
        /// </summary>
        public List<string> Sensors
        {
            get { return this.sensors; }
        }

        public TimeSerieCollection InputTimeSerieCollection { get; set; }

        public TimeSerieCollection OutputTimeSerieCollection { get; set; }

        public DamProjectType DamProjectType { get; set; }

        public DamProjectCalculationSpecification DamProjectCalculationSpecification
        {
            get { return this.damProjectCalculationSpecification; }
        }

        public int MaxCalculationCores { get; set; }

        /// <summary>
        /// Gets or sets the folder of the project file.
        /// </summary>
        public string ProjectPath { get; set; }

        /// <summary>
        /// Fills the project's sensors from the sensors of its locations.
        /// </summary>
        public void FillOverallSensorData()
        {
            this.sensors.Clear();
            this.sensors.AddRange(this.locations.SelectMany(location => location.Sensors).Distinct());
        }
    }

    /// <summary>
    /// Holds the specification that the next calculation uses.
    /// </summary>
    public class DamProjectCalculationSpecification
    {
        private readonly CalculationSpecification currentSpecification = new CalculationSpecification();

        public CalculationSpecification CurrentSpecification
        {
            get { return this.currentSpecification; }
        }
    }

    /// <summary>
    /// What to calculate: the failure mechanism, its piping model and its stability parameters.
    /// </summary>
    public class CalculationSpecification
    {
        private readonly FailureMechanismeParamatersMStab failureMechanismeParamatersMStab = new FailureMechanismeParamatersMStab();

        public FailureMechanismSystemType FailureMechanismSystemType { get; set; }

        public PipingModelType PipingModelType { get; set; }

        public FailureMechanismeParamatersMStab FailureMechanismeParamatersMStab
        {
            get { return this.failureMechanismeParamatersMStab; }
        }
    }

    public class FailureMechanismeParamatersMStab
    {
        public FailureMechanismeParamatersMStab()
        {
            this.MStabParameters = new MStabParameters();
        }

        public MStabParameters MStabParameters { get; set; }
    }
}
