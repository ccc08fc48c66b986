namespace Quarovan.Dam.Application.Live
{
    using System;
    using System.IO;
    using System.Linq;
    using Quarovan.Dam.Data;
    using Quarovan.Dam.Data.Assemblers;
    using Quarovan.Dam.Data.DamEngineIo;
    using Quarovan.Dam.Data.License;
    using Quarovan.DamEngine.Interface;
    using Quarovan.DamEngine.Io;
    using Quarovan.DamEngine.Io.XmlOutput;
    using Quarovan.Standard.Application;
    using Quarovan.Standard.Logging;

    /// <summary>
    /// The Dam Engine Runner. Similar to the Model Runner.
    /// </summary>
    public class DamEngineRunner
    {
        /// <summary>
        /// These messages are also declared on ModelRunner; keep the two sets in step when one
        /// changes.
        /// </summary>
        internal const string NoDamxFile =
            "No .damx file set to load project data from.";

        internal const string NoFewsInputFileAvailable =
            "No FEWS input file available to read the input time series from.";

        internal const string NoFewsOutputFileAvailable =
            "No FEWS output file available to write the result to.";

        internal const string ErrorExtractingWorkingFolder =
            "An error occured while trying to extract the path from the FEWS input file. "
            + "This error can be solved by setting a working folder";

        /// <summary>
        /// The log source is ModelRunner, so messages from both runners appear under the same
        /// logger name.
        /// </summary>
        internal readonly LogHelper Logger = LogHelper.Create<ModelRunner>();

        /// <summary>
        /// Gets or sets the project data.
        /// </summary>
        /// <value>
        /// The project data.
        /// </value>
        public DamProjectData DamProjectData { get; set; }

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
        /// Filter to tell to ModelRunner to only to handle the locations specified, comma separated
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// Gets a value indicating if there are any errors. 
        /// </summary>
        public bool HasErrors
        {
            // Only logged exceptions count. Calls that pass null as the exception do not make this
            // true.
            get { return Logger.HasLoggedExceptions; }
        }

        /// <summary>
        /// Gets or sets the maximum calculation cores.
        /// </summary>
        /// <value>
        /// The maximum calculation cores.
        /// </value>
        public int MaxCalculationCores { get; set; } = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="DamEngineRunner"/> class.
        /// </summary>
        public DamEngineRunner()
        {
            this.StabilityWorkingPath = Properties.Settings.Default.StabilityWorkingPath;
            this.PipingWorkingPath = Properties.Settings.Default.PipingWorkingPath;
            // The exe path is taken relative to the folder of the running assembly, not the
            // current directory, so the tool can be started from anywhere.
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
        public void Initialize()
        {
            // Loading must come first, because adapting reads DamProjectData and
            // InputTimeSeriesCollection, which loading fills.
            this.LoadDataFromFiles();
            this.AdaptDamProjectData();
        }

        /// <summary>
        /// Replaces the jobs with a job for every location; those named in Filter (comma
        /// separated), or all when Filter is empty, are set to run.
        /// </summary>
        private void AdaptDamProjectData()
        {
            // set the filtered locations to run
            var names = (Filter ?? "").Split(',').Select(name => name.Trim());
            DamProjectData.LocationJobs.Clear();
            foreach (var location in DamProjectData.Locations)
            {
                var locJob = new LocationJob {Location = location };
                locJob.Run = string.IsNullOrWhiteSpace(Filter) || names.Contains(location.Name);
                DamProjectData.LocationJobs.Add(locJob);
            }

            // set time series from fieldwise file in overall
            DamProjectData.FillOverallSensorData();
            DamProjectData.InputTimeSerieCollection = InputTimeSeriesCollection;

            // The project type is forced on every Initialize, whatever the .damx file contains.
            DamProjectData.DamProjectType = DamProjectType.Dam;
        }

        /// <summary>
        /// Loads the data from the XML files into <see cref="DamProjectData"/>, <see cref="InputTimeSeriesCollection"/>, 
        /// <see cref="OutputTimeSeriesCollection"/> and <see cref="CalculationParameters"/>
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// <see cref="DamXFile "/> is not set when attempting to load the dam project data
        /// or
        /// <see cref="FewsInputFile "/> is not set when attempting to load the input time series
        /// or
        /// <see cref="FewsOutputFile "/> is not set when attempting to create the output time series
        /// </exception>
        private void LoadDataFromFiles()
        {
            // Each part is loaded only when it is still null, so a caller can preset any of them
            // and skip the matching file.
            if (DamProjectData == null)
            {
                if (DamXFile == null)
                {
                    throw new InvalidOperationException(NoDamxFile);
                }

                // Data file
                DamProjectData = DamProject.LoadData(this.DamXFile.FullName);
                // WorkingPath is derived only when the project is loaded here; for example
                // D:\p\dike.damx gives D:\p\dike.Calc.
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

            // With no parameters file and nothing preset, CalculationParameters stays null, and
            // Run reads it when choosing the modules.
            if ((CalculationParameters == null) && (this.ParametersFile != null))
            {
                //CalculationParameters File
                CalculationParameters = CalculationParameters.LoadFromFile(this.ParametersFile);
            }
        }

        /// <summary>
        /// Do the complete run as described in the specifications of 
        /// </summary>
        public void Run()
        {
            Initialize();

            // This removes the series copied from the input, so the written file holds only the
            // series the engine calculations add.
            this.OutputTimeSeriesCollection.Series.Clear();

            // Modules run in a fixed order (stability inside, stability outside, Bligh,
            // Sellmeijer, Wti), and each one adds its series to the output in turn.
            this.RunSelectedModels();

            // Write the results
            if (this.FewsOutputFile != null)
                WriteResultsToFile(this.FewsOutputFile.FullName);
        }

        private void RunSelectedModels()
        {
            // A failing module is logged and the next module still runs, so one failure does not
            // stop the others.
            if (this.CalculationParameters.CalculationModules.StabilityInside)
            {
                if (!this.RunStability(FailureMechanismSystemType.StabilityInner))
                {
                    Logger.LogError("During the Stability Inside calculation, (some) errors occured, see the output files.", null);
                }
            }

            if (this.CalculationParameters.CalculationModules.StabilityOutside)
            {
                if (!this.RunStability(FailureMechanismSystemType.StabilityOuter))
                {
                    Logger.LogError("During the Stability Outside calculation, (some) errors occured, see the output files.", null);
                }
            }

            if (this.CalculationParameters.CalculationModules.PipingBligh)
            {
                // The piping model is set on the shared specification before each call, because
                // the engine input is built from the current specification.
                this.DamProjectData.DamProjectCalculationSpecification.CurrentSpecification.PipingModelType = PipingModelType.Bligh;
                // All three piping models use the same mechanism type, so with several enabled the
                // output gets one set of piping series for each model.
                if (!this.RunPiping(FailureMechanismSystemType.Piping))
                {
                    Logger.LogError("During the Piping Bligh calculation, (some) errors occured, see the output files.", null);
                }
            }

            if (this.CalculationParameters.CalculationModules.PipingSellmeijer)
            {
                this.DamProjectData.DamProjectCalculationSpecification.CurrentSpecification.PipingModelType = PipingModelType.Sellmeijer;
                if (!this.RunPiping(FailureMechanismSystemType.Piping))
                {
                    Logger.LogError("During the Piping Sellmeijer calculation, (some) errors occured, see the output files.", null);
                }
            }

            if (this.CalculationParameters.CalculationModules.PipingWti)
            {
                this.DamProjectData.DamProjectCalculationSpecification.CurrentSpecification.PipingModelType = PipingModelType.Wti;
                if (!this.RunPiping(FailureMechanismSystemType.Piping))
                {
                    Logger.LogError("During the Piping Wti calculation, (some) errors occured, see the output files.", null);
                }
            }
        }

        private bool RunPiping(FailureMechanismSystemType failureMechanismSystemType)
        {
            DamProjectData.DamProjectCalculationSpecification.CurrentSpecification.FailureMechanismSystemType = failureMechanismSystemType;

            var result = CallDamEngine();

            // The project's output collection can be null, for example after a failed engine call;
            // in that case nothing is added.
            if (DamProjectData.OutputTimeSerieCollection != null)
                OutputTimeSeriesCollection.Series.AddRange(DamProjectData.OutputTimeSerieCollection.Series);

            return result;
        }

        private bool RunStability(FailureMechanismSystemType failureMechanismSystemType)
        {
            // Grid settings from the application settings overwrite the values from the parameters
            // file before the stability input is built.
            ReadUserSettingsSlipCircleDefinition(CalculationParameters.MStabParameters.SlipCircleDefinition);

            DamProjectData.DamProjectCalculationSpecification.CurrentSpecification.FailureMechanismSystemType = failureMechanismSystemType;
            DamProjectData.DamProjectCalculationSpecification.CurrentSpecification.FailureMechanismeParamatersMStab.MStabParameters = CalculationParameters.MStabParameters;
            // Every location gets the same zone type from the parameters, replacing the value
            // stored per location.
            foreach (var location in this.DamProjectData.Locations)
            {
                location.StabilityZoneType = CalculationParameters.MStabParameters.ZonesType;
            }


            var result = CallDamEngine();

            if (DamProjectData.OutputTimeSerieCollection != null)
                OutputTimeSeriesCollection.Series.AddRange(DamProjectData.OutputTimeSerieCollection.Series);

            return result;         

        }

        /// <summary>
        /// Returns false when validation fails or the engine reports an error message. Information
        /// and warning messages do not change the result.
        /// </summary>
        private bool CallDamEngine()
        {
            bool hadErrorOrFatal = false;
            DamProjectData.MaxCalculationCores = MaxCalculationCores;

            try
            {
                // The project is turned into the engine's XML input string; the engine gets
                // nothing from this object apart from that string.
                var engineInterface = new EngineInterface(DamXmlSerialization.SaveInputAsXmlString(FillXmlInputFromDamUi.CreateInput(DamProjectData)));

                var validationString = engineInterface.Validate();
                // An empty validation string means the input is valid; any text is treated as a
                // failure and logged in full.
                if (string.IsNullOrEmpty(validationString))
                {
                    var output = DamXmlSerialization.LoadOutputFromXmlString(engineInterface.Run());

                    FillDamUiFromXmlOutput.AddOutputToDamProjectData(DamProjectData, output);
                    // The file name is fixed, so each engine call overwrites it and only the last
                    // module's output is kept on disk.
                    DamXmlSerialization.SaveOutputAsXmlFile(Path.Combine(DamProjectData.ProjectPath, "EngineOutputFile.xml"), output);

                    foreach (var message in output.Results.CalculationMessages)
                    {
                        // Message types other than these three are ignored.
                        switch (message.MessageType)
                        {
                            case MessageMessageType.MessageInformation:
                                Logger.LogInfo(message.Message1, null);
                                break;
                            case MessageMessageType.MessageWarning:
                                Logger.LogWarning(message.Message1, null);
                                break;
                            case MessageMessageType.MessageError:
                                var exception = new Exception(message.Message1);
                                Logger.LogError(message.Message1, exception);
                                hadErrorOrFatal = true;
                                break;
                        }
                    }
                }
                else
                {
                    Logger.LogError("Validation of input failed.", null);
                    Logger.LogError(validationString, null);
                    hadErrorOrFatal = true;
                }
            }
            catch (Exception exception)
            {
                // Exceptions go to LogManager as fatal engine messages and, like engine error
                // messages, are logged with the exception and fail the module.
                LogManager.Add(new LogMessage(LogMessageType.EngineIndicateFatal, typeof(EngineInterface), exception.Message));
                Logger.LogError(exception.Message, exception);
                hadErrorOrFatal = true;
            }

            return !hadErrorOrFatal;
        }

        /// <summary>
        /// Writes the results in fileName as a FEWS Pi-XML Live file or enxiting whatever
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <exception cref="System.ArgumentNullException">fileName</exception>
        public void WriteResultsToFile(string fileName)
        {
            // Whitespace-only names are rejected along with null and empty ones.
            if (string.IsNullOrWhiteSpace(fileName)) throw new ArgumentNullException("fileName");

            var tsAssembler = new TimeSeriesAssembler();
            var doc = tsAssembler.CreateDataTransferDocument(OutputTimeSeriesCollection);
            try
            {
                // Saving and the later change to the file are in one try, so a failure in either
                // is logged and not thrown, and the run still ends normally.
                doc.Save(fileName);
                FileWriterUtil.RemoveThreeBytesFromXml(fileName);
            }
            catch (Exception ex)
            {
                Logger.LogError("Could not export Fews xml file", ex);
            }
        }

        /// <summary>
        /// Read the runner user settings for the slip circles in mstab
        /// </summary>
        /// <param name="slipCircleDefinition"></param>
        public void ReadUserSettingsSlipCircleDefinition(SlipCircleDefinition slipCircleDefinition)
        {
            // Settings are written into the object passed in, so the caller's MStabParameters
            // carry them. A null argument gets a new object that the caller never sees.
            if (slipCircleDefinition == null)
                slipCircleDefinition = new SlipCircleDefinition();

            slipCircleDefinition.GridSizeDetermination = Properties.Settings.Default.SlipCircleGridSizeDetermination;

            slipCircleDefinition.UpliftVanTangentLinesDefinition = Properties.Settings.Default.SlipCircleUpliftVanTangentLinesDefinition;
            slipCircleDefinition.UpliftVanTangentLinesDistance = Properties.Settings.Default.SlipCircleUpliftVanTangentLinesDistance;
            slipCircleDefinition.UpliftVanLeftGridVerticalPointCount = Properties.Settings.Default.SlipCircleUpliftVanLeftGridVerticalPointCount;
            slipCircleDefinition.UpliftVanLeftGridVerticalPointDistance = Properties.Settings.Default.SlipCircleUpliftVanLeftGridVerticalPointDistance;
            slipCircleDefinition.UpliftVanLeftGridHorizontalPointCount = Properties.Settings.Default.SlipCircleUpliftVanLeftGridHorizontalPointCount;
            slipCircleDefinition.UpliftVanLeftGridHorizontalPointDistance = Properties.Settings.Default.SlipCircleUpliftVanLeftGridHorizontalPointDistance;
            slipCircleDefinition.UpliftVanRightGridVerticalPointCount = Properties.Settings.Default.SlipCircleUpliftVanRightGridVerticalPointCount;
            slipCircleDefinition.UpliftVanRightGridVerticalPointDistance = Properties.Settings.Default.SlipCircleUpliftVanRightGridVerticalPointDistance;
            slipCircleDefinition.UpliftVanRightGridHorizontalPointCount = Properties.Settings.Default.SlipCircleUpliftVanRightGridHorizontalPointCount;
            slipCircleDefinition.UpliftVanRightGridHorizontalPointDistance = Properties.Settings.Default.SlipCircleUpliftVanRightGridHorizontalPointDistance;

            slipCircleDefinition.BishopTangentLinesDefinition = Properties.Settings.Default.SlipCircleBishopTangentLinesDefinition;
            slipCircleDefinition.BishopTangentLinesDistance = Properties.Settings.Default.SlipCircleBishopTangentLinesDistance;
            slipCircleDefinition.BishopGridVerticalPointCount = Properties.Settings.Default.SlipCircleBishopGridVerticalPointCount;
            slipCircleDefinition.BishopGridVerticalPointDistance = Properties.Settings.Default.SlipCircleBishopGridVerticalPointDistance;
            slipCircleDefinition.BishopGridHorizontalPointCount = Properties.Settings.Default.SlipCircleBishopGridHorizontalPointCount;
            slipCircleDefinition.BishopGridHorizontalPointDistance = Properties.Settings.Default.SlipCircleBishopGridHorizontalPointDistance;
        }

       
        #endregion
    }
}
