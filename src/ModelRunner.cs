namespace Quarovan.Dam.Application.Live
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using Quarovan.Dam.Data;
    using Quarovan.Dam.Data.Assemblers;
    using Quarovan.Dam.Data.License;
    using Quarovan.Standard.Application;
    using Quarovan.Standard.Logging;

    /// <summary>
    /// The Default Model Runner. See R14Q4-DAM-specifications-DAM_Live 1.1 for details.
    /// </summary>
    public class ModelRunner : IModelRunner
    {
        internal const string NoDamxFile =
            "No .damx file set to load project data from.";

        internal const string NoFewsInputFileAvailable =
            "No FEWS input file available to read the input time series from.";

        internal const string NoFewsOutputFileAvailable =
            "No FEWS output file available to write the result to.";

        internal const string ErrorExtractingWorkingFolder =
            "An error occured while trying to extract the path from the FEWS input file. "
            + "This error can be solved by setting a working folder";

        internal readonly LogHelper Logger = LogHelper.Create<ModelRunner>();

        /// <summary>
        /// Gets or sets the damx file.
        /// </summary>
        /// <value>
        /// The damx file.
        /// </value>
        protected internal FileInfo DamXFile { get; set; }

        /// <summary>
        /// Gets or sets the fews input file.
        /// </summary>
        /// <value>
        /// The fews input file.
        /// </value>
        protected internal FileInfo FewsInputFile { get; set; }

        /// <summary>
        /// Gets or sets the fews output file.
        /// </summary>
        /// <value>
        /// The fews output file.
        /// </value>
        protected internal FileInfo FewsOutputFile { get; set; }

        /// <summary>
        /// Gets or sets the parameters file.
        /// </summary>
        /// <value>
        /// The parameters file.
        /// </value>
        protected internal FileInfo ParametersFile { get; set; }

        /// <summary>
        /// Gets or sets the project data.
        /// </summary>
        /// <value>
        /// The project data.
        /// </value>
        public DamProjectData ProjectData { get; set; }

        /// <summary>
        /// Gets or sets the calculation parameters.
        /// </summary>
        /// <value>
        /// The calculation parameters.
        /// </value>
        public CalculationParameters CalculationParameters { get; set; }

        /// <summary>
        /// Gets or sets the output time series collection.
        /// </summary>
        /// <value>
        /// The output time series collection.
        /// </value>
        public TimeSerieCollection OutputTimeSeriesCollection { get; set; }

        /// <summary>
        /// Gets or sets the input time series collection.
        /// </summary>
        /// <value>
        /// The input time series collection.
        /// </value>
        public TimeSerieCollection InputTimeSeriesCollection { get; set; }

        /// <summary>
        /// Gets or sets the stability working path.
        /// </summary>
        /// <value>
        /// The stability working path.
        /// </value>
        public string StabilityWorkingPath { get; set; }

        /// <summary>
        /// Gets or sets the pipings working path.
        /// </summary>
        /// <value>
        /// The piping working path.
        /// </value>
        public string PipingWorkingPath { get; set; }

        /// <summary>
        /// Gets or sets the stability exe path.
        /// </summary>
        /// <value>
        /// The stability exe path.
        /// </value>
        public string StabilityExePath { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [use Stab for calculation].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use Stab for calculation]; otherwise, <c>false</c>.
        /// </value>
        public bool UseMStabForCalculation { get; set; }

        /// <summary>
        /// Gets or sets the water level offset.
        /// </summary>
        /// <value>
        /// The water level offset.
        /// </value>
        public double WaterLevelOffset { get; set; }

        /// <summary>
        /// Gets or sets the working path.
        /// </summary>
        /// <value>
        /// The working path.
        /// </value>
        public string WorkingPath { get; set; }

        /// <summary>
        /// Filter to tell to ModelRunner to only to handle the locations specified, comma separated
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// Gets or sets a runner delegate. This will be hooked into the Run-method and called after
        /// the <see cref="ModelRunner"/> &amp;  <see cref="DamEngineRunner"/> done some of their stuff.
        /// </summary>
        /// <value>
        /// TheIModelRunner RunnerDelegate.
        /// </value>
        public IModelRunner RunnerDelegate { get; set; }

        /// <summary>
        /// Gets a value indicating if there are any errors. 
        /// </summary>
        public bool HasErrors
        {
            get { return Logger.HasLoggedExceptions; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelRunner"/> class.
        /// </summary>
        public ModelRunner()
        {
            this.StabilityWorkingPath = Properties.Settings.Default.StabilityWorkingPath;
            this.PipingWorkingPath = Properties.Settings.Default.PipingWorkingPath;
            this.StabilityExePath = Path.Combine(
                Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), 
                Properties.Settings.Default.MStabExePath);
            this.UseMStabForCalculation = Properties.Settings.Default.UseMStabForCalculation;
            this.WaterLevelOffset = Properties.Settings.Default.WaterLevelOffset;
        }

        #region Public Methods
        /// <summary>
        /// Initializes this instance. The idea of initialize is to set all important values that should be aware if
        /// the Run()-method is called. This does not mean that the Run()-method might not have other dependencies
        /// which can not be fullfiled.
        /// Initializing works as an "extra" run method.
        /// </summary>
        public virtual void Initialize()
        {
            // Each part loads only when it is still null, so presetting a value skips its file and
            // its missing-file exception.
            if (ProjectData == null)
            {
                if (DamXFile == null)
                {
                    throw new InvalidOperationException(NoDamxFile);
                }

                // Data file
                ProjectData = DamProject.LoadData(this.DamXFile.FullName);
                // WorkingPath comes from the .damx name only when the project is loaded here. A
                // preset ProjectData keeps the WorkingPath it already had.
                this.WorkingPath = Path.ChangeExtension(this.DamXFile.FullName, ".Calc");
            }

            if (InputTimeSeriesCollection == null)
            {
                if (FewsInputFile == null)
                {
                    throw new InvalidOperationException(NoFewsInputFileAvailable);
                }

                // FEWS File InputTimeSeries
                InputTimeSeriesCollection = TimeSerieCollection.LoadFromFile(this.FewsInputFile);
            }

            if (OutputTimeSeriesCollection == null)
            {
                if (FewsOutputFile == null)
                {
                    throw new InvalidOperationException(NoFewsOutputFileAvailable);
                }

                // the output time series should include the input as well, so copy
                OutputTimeSeriesCollection = InputTimeSeriesCollection.GetShallowCopy();
            }

            if ((CalculationParameters == null) && (this.ParametersFile != null))
            {
                //CalculationParameters File
                CalculationParameters = CalculationParameters.LoadFromFile(this.ParametersFile);
            }
        }

        /// <summary>
        /// Create and set the working directories. Examines if the current is not already satisfying.
        /// </summary>
        /// <exception cref="System.InvalidOperationException"></exception>
        /// <exception cref="IOException">
        /// The directory specified by <paramref name="path" /> has a managed code project or another directory in the path of the directory is a managed code project.
        ///   </exception>
        public virtual void CreateAndSetWorkingDirectories()
        {
            string directory;

            // Precedence for the base folder: WorkingPath, then the folder of the output file,
            // then an exception.
            var parentFolder = this.FewsOutputFile != null ? this.FewsOutputFile.DirectoryName : null;

            if (!string.IsNullOrWhiteSpace(this.WorkingPath))
            {
                directory = this.WorkingPath;
            }
            else if (parentFolder != null)
            {
                // An empty folder name, as for a bare output file name, means the current
                // directory.
                directory = string.IsNullOrWhiteSpace(parentFolder) ? "." : parentFolder;
            }
            else
            {
                throw new InvalidOperationException(ErrorExtractingWorkingFolder);
            }

            // now check if the directory exists otherwise create it
            CreateWorkingDirectory(directory);

            // The setting is combined with the base each time this runs, so calling it twice nests
            // the folder again; for example "Stability" under C:\run gives C:\run\Stability.
            this.StabilityWorkingPath = Path.Combine(directory, this.StabilityWorkingPath);
            CreateWorkingDirectory(this.StabilityWorkingPath);
            
            this.PipingWorkingPath = Path.Combine(directory, this.PipingWorkingPath);
            CreateWorkingDirectory(this.PipingWorkingPath);
        }

        /// <summary>
        /// Creates the working directory, using directory as directory name and creating any subdirectories in directory's path.
        /// This does not require any permissions.
        /// </summary>
        /// <param name="directoryName">Name of the directory.</param>
        /// <exception cref="System.ArgumentNullException">directoryName</exception>
        protected static void CreateWorkingDirectory(string directoryName)
        {
            // Whitespace-only names are rejected before touching the file system.
            if (string.IsNullOrWhiteSpace(directoryName)) throw new ArgumentNullException("directoryName");
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
        }

        /// <summary>
        /// Do the complete run as described in the specifications of 
        /// </summary>
        public virtual void Run()
        {
            Initialize();

            // The working folders must exist before the delete step, because
            // DirectoryInfo.GetFiles throws on a missing folder.
            CreateAndSetWorkingDirectories();

            // Clear all Old files of Project AND WORKINGPATHS/SUBDIRS (STABILITY and PIPING)
            DeleteFormerProjectFiles();

            Process();

            // Write the results
            if (this.FewsOutputFile != null)
                WriteResultsToFile(this.FewsOutputFile.FullName);
        }

        /// <summary>
        /// Do the processing and if needed calculation to add a related value of the initial series to the outputs.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// No DAM project data available.
        /// or
        /// No input time series collection available.
        /// or
        /// No output time series collection available.
        /// </exception>
        public virtual void Process()
        {
            if (this.ProjectData == null)
            {
                throw new InvalidOperationException("No DAM project data available.");
            }

            if (this.InputTimeSeriesCollection == null)
            {
                throw new InvalidOperationException("No input time series collection available.");
            }

            if (this.OutputTimeSeriesCollection == null)
            {
                throw new InvalidOperationException("No output time series collection available.");
            }


            // IModelRunner exposes settable properties instead of this runner's inputs, so every
            // value is copied across before Run.
            if (this.RunnerDelegate != null)
            {
                /* 
                    this is just to deal with the variation in input:
                    IModelRunner properties <-> ModelRunner properties 
                */
                this.RunnerDelegate.WorkingPath = this.WorkingPath;
                this.RunnerDelegate.WaterLevelOffset = this.WaterLevelOffset;
                this.RunnerDelegate.StabilityExePath = this.StabilityExePath;
                this.RunnerDelegate.PipingWorkingPath = this.PipingWorkingPath;
                this.RunnerDelegate.UseMStabForCalculation = this.UseMStabForCalculation;
                this.RunnerDelegate.StabilityWorkingPath = this.StabilityWorkingPath;
                this.RunnerDelegate.CalculationParameters = this.CalculationParameters;
                this.RunnerDelegate.InputTimeSeriesCollection = this.InputTimeSeriesCollection;
                this.RunnerDelegate.OutputTimeSeriesCollection = this.OutputTimeSeriesCollection;
                this.RunnerDelegate.ProjectData = ProjectData;

                // set the filter if any
                this.RunnerDelegate.Filter = this.Filter;
                
                // calculate
                this.RunnerDelegate.Run();
                // The delegate may replace the collection, so its result is read back before
                // writing.
                this.OutputTimeSeriesCollection = this.RunnerDelegate.OutputTimeSeriesCollection;
            }
            else
            {
                // Without a delegate the output keeps the copied input series and is still
                // written.
                Logger.LogWarning("No model runner set to delegate the processing of the time series to", null);
            }
        }

        protected void DeleteFormerProjectFiles()
        {
            // Delete former stability files (*.stix lst st1 st2 sta stm st0) and (*.sti.xml) and (*.wmf) and (.err)
            var dirInfo = new DirectoryInfo(StabilityWorkingPath);
            // "?" matches exactly one character, so this removes three-letter extensions that
            // start with "st", for example .sti and .st1.
            var oldFiles = dirInfo.GetFiles("*.st?");
            foreach (var file in oldFiles)
            {
                File.Delete(file.FullName);
            }
            oldFiles = dirInfo.GetFiles("*.sti.xml");
            foreach (var file in oldFiles)
            {
                File.Delete(file.FullName);
            }
            oldFiles = dirInfo.GetFiles("*.wmf");
            foreach (var file in oldFiles)
            {
                File.Delete(file.FullName);
            }
            oldFiles = dirInfo.GetFiles("*.err");
            foreach (var file in oldFiles)
            {
                File.Delete(file.FullName);
            }
            foreach (var file in oldFiles)
            {
                File.Delete(file.FullName);
            }
            // Delete former Piping files (*.txt)
            dirInfo = new DirectoryInfo(PipingWorkingPath);
            oldFiles = dirInfo.GetFiles("*.txt");
            foreach (var file in oldFiles)
            {
                File.Delete(file.FullName);
            }
        }

        /// <summary>
        /// Writes the results in fileName as a FEWS Pi-XML Live file or ...
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <exception cref="System.ArgumentNullException">fileName</exception>
        protected void WriteResultsToFile(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName)) throw new ArgumentNullException("fileName");

            var tsAssembler = new TimeSeriesAssembler();
            var doc = tsAssembler.CreateDataTransferDocument(this.OutputTimeSeriesCollection);
            try
            {
                doc.Save(fileName);
                // Saving and the later change to the file share one try, so failures are logged
                // and not thrown.
                FileWriterUtil.RemoveThreeBytesFromXml(fileName);
            }
            catch (Exception ex)
            {
                Logger.LogError("Could not export Fews xml file", ex);
            }

        }

        #endregion
    }
}
