namespace Quarovan.Dam.Application.Live
{
    using System;
    using CommandLine;
    using CommandLine.Text;
    using Quarovan.Standard.Reflection;

    /// <summary>
    /// Command options class.
    /// </summary>
    internal class CommandOptions : CommandLineOptionsBase
    {
        /// <summary>
        /// The default output time series file name
        /// </summary>
        public const string DefaultOutputTimeSeriesFileName = "live.OutputTimeSeries.xml";

        /// <summary>
        /// The default input time series file name
        /// </summary>
        public const string DefaultInputTimeSeriesFileName = "live.InputTimeSeries.xml";

        /// <summary>
        /// The default calculation parameters
        /// </summary>
        public const string DefaultParamFileName = "live.ParametersFile.xml";
        
        #region Instance Fields 

        /// <summary>
        /// Reads metadata from the assembly that holds Program, so the heading shows that
        /// executable's title and version.
        /// </summary>
        private readonly AssemblyInfoHelper assemblyInfoHelper = new AssemblyInfoHelper(typeof(Program));

        /// <summary>
        /// When -d is missing, parsing fails and Program prints the usage text instead of starting
        /// a run.
        /// </summary>
        [Option("d", "damxFile", HelpText = "Name and path of the input DAMX file", Required = true)]
        public string DamXFileName { get; set; }

        /// <summary>
        /// When this bare default name is not found in the current directory, Program looks for it
        /// in the folder of the DAMX file.
        /// </summary>
        [Option("i", "inTimeSeriesFile", HelpText = "Name and path of the input time series file. Should contain all locations or sensors", Required = false, DefaultValue = DefaultInputTimeSeriesFileName)]
        public string TimeSeriesInputFileName { get; set; }

        /// <summary>
        /// If this file is absent, Program creates it with an empty time series document, so the
        /// default also works on a first run.
        /// </summary>
        [Option("o", "outTimeSeriesFile", HelpText = "Name and path of the output time series file", Required = false, DefaultValue = DefaultOutputTimeSeriesFileName)]
        public string TimeSeriesOutputFileName { get; set; }

        /// <summary>
        /// The file must exist, either as given or relative to the DAMX folder, or the run stops
        /// with FileNotFoundException.
        /// </summary>
        [Option("p", "paramFile", HelpText = "Name and path of the calculation parameters file", Required = false, DefaultValue = DefaultParamFileName)]
        public string ParameterFileName { get; set; }

        /// <summary>
        /// The runner splits this value on commas and trims each name; an empty value runs every
        /// location.
        /// </summary>
        [Option("f", "filter", HelpText = "Filter to tell the runner only to handle the locations specified", Required = false)]
        public string Filter { get; set; }

        #endregion

        #region Properties 
        
        /// <summary>
        /// Gets the this assembly.
        /// </summary>
        /// <value>
        /// The this assembly.
        /// </value>
        private AssemblyInfoHelper ThisAssembly
        {
            get
            {
                return this.assemblyInfoHelper;
            }
        }

        #endregion

        #region Public Methods 
        
        /// <summary>
        /// Create usage string
        /// </summary>
        /// <returns>The usage</returns>
        [HelpOption]
        public string GetUsage()
        {
            // Dashes are added so that each option is listed with its prefix, and a blank line
            // follows each option.
            var helpText = new HelpText
                {
                    Heading = new HeadingInfo(this.ThisAssembly.Title, this.ThisAssembly.AssemblyVersion),
                    Copyright = new CopyrightInfo(this.ThisAssembly.Company, 2012),
                    AdditionalNewLineAfterOption = true,
                    AddDashesToOption = true
                };

            // Errors are added before the usage line so they appear above it.
            this.HandleParsingErrorsInHelp(helpText);

            helpText.AddPreOptionsLine("Usage: damlive[.exe] -d DamXInputFile -i InputTimeSeriesFileName  -o OutputTimeSeriesFileName [-p CalculationParametersFileName] [-f LocationFilter(comma separated)");
            // Lists every property marked with Option, together with its help text.
            helpText.AddOptions(this);

            return helpText;
        }
        #endregion

        #region Methods 

        /// <summary>
        /// Handles the parsing errors in help.
        /// </summary>
        /// <param name="help">The help.</param>
        private void HandleParsingErrorsInHelp(HelpText help)
        {
            // LastPostParsingState is filled by the parser; when it holds no errors, only the
            // plain usage is shown.
            if (this.LastPostParsingState.Errors.Count > 0)
            {
                var errors = help.RenderParsingErrorsText(this, 2); // indent with two spaces
                // The rendered text can be empty even when errors are present, so the heading is
                // only added when there is text to put under it.
                if (!string.IsNullOrEmpty(errors))
                {
                    help.AddPreOptionsLine(Environment.NewLine + "ERROR(S):");
                    help.AddPreOptionsLine(errors);
                }
            }
        }
        #endregion
    }
}
