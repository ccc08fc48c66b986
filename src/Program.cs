/*
 * Command-line entry point that holds a license for the run, parses the options and runs a
 * DamEngineRunner on the named files. Main checks out the license and configures log4net. Any
 * exception from the run is logged as fatal before the license is checked back in. Run creates the
 * output file if it is absent. StartCalculations then resolves each path, falling back to the DAMX
 * file's folder, and hands the files to the runner. Invalid arguments print the usage text, and
 * nothing is calculated.
 */
namespace Quarovan.Dam.Application.Live
{
    using System;
    using System.IO;
    using CommandLine;
    using Quarovan.Dam.Data;
    using Quarovan.Dam.Data.License;
    using Quarovan.Standard.Application;
    using Quarovan.Standard.Reflection;

    using log4net.Config;

    /// <summary>
    /// Program
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// Shared logger; Main uses it for fatal errors, and Run uses it for the start and end
        /// messages.
        /// </summary>
        internal static readonly LogHelper Logger = LogHelper.Create("DamLive");

        /// <summary>
        /// Feature identifier passed to the license checkout together with the assembly version.
        /// </summary>
        private const string dAuthFeature = "DGS_27_00";
        private static readonly AssemblyInfoHelper info = new AssemblyInfoHelper(typeof(Program));

        #region Edit Methods 

        private static void Main(string[] args)
        {

            DamLicense.CheckoutLicense(dAuthFeature, info.AssemblyVersion);

            // Configures log4net from the application configuration before the first log call.
            XmlConfigurator.Configure();

            try
            {
                // A license type of None aborts the run; the exception is logged as fatal below,
                // and the license is still checked in afterwards.
                if (DamLicense.DamLicenseType == DamLicenseType.None)
                {
                    throw (new Exception("No license found for DamLive"));
                }

                Run(args);
            }
            catch (Exception e)
            {
                Console.WriteLine();
                Logger.LogFatal("There was an unexpected error. Program terminated", e);
            }

            DamLicense.CheckinLicense();
        }

        private static void Run(string[] args)
        {
            var commandOptions = new CommandOptions();
            var isValid = new CommandLineParser().ParseArguments(args, commandOptions);
            if (isValid)
            {
                var program = new Program();

                // This must happen before StartCalculations, which throws FileNotFoundException
                // for a missing output file. With the default bare name, GetDirectoryName gives an
                // empty string, so the file is created in the current directory.
                CreateOutputTimeSeriesFileIfNeeded(commandOptions.TimeSeriesOutputFileName, Path.GetDirectoryName(commandOptions.TimeSeriesOutputFileName));

                Logger.LogInfo("v19.2 - Quarovan 2019", null);

                Logger.LogInfo("Model runner started", null);
                
                Console.WriteLine();
                
                // ParameterFileName always has a value because of its default, so the optional
                // parameter default of StartCalculations is not used here.
                program.StartCalculations(commandOptions.DamXFileName, commandOptions.TimeSeriesInputFileName, commandOptions.TimeSeriesOutputFileName, commandOptions.ParameterFileName, commandOptions.Filter);

                Console.WriteLine();
                
                Logger.LogInfo("Model runner ended", null);


            }
            else
            {
                Console.WriteLine();
                // The usage text includes the errors found by the parser, such as a missing -d.
                Console.WriteLine(commandOptions.GetUsage());
            }
        }

        /// <summary>
        /// Creates the output time series file if needed.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="path">The path.</param>
        private static void CreateOutputTimeSeriesFileIfNeeded(string fileName, string path)
        {
            // Combining the file's own folder with its name rebuilds the given path; for example,
            // "out\a.xml" gives the folder "out" and the name "a.xml", which combine back to
            // "out\a.xml".
            var outputFileName = Path.Combine(path, Path.GetFileName(fileName));
            // if file does not exist, create an empty one
            if (File.Exists(outputFileName))
            {
                // An existing file is kept as it is; the runner later overwrites it when it saves
                // the results.
                return;
            }
            using (var file = File.CreateText(outputFileName))
            {
                // A minimal time series document with a time zone and no series.
                var textLines = 
                    "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + Environment.NewLine
                    + "<TimeSeries xmlns=\"http://www.wldelft.nl/fews/PI\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" version=\"1.2\">" +
                    Environment.NewLine +
                    "\t<timeZone>0</timeZone> " + Environment.NewLine +
                    "</TimeSeries>";
                file.Write(textLines);
            }
        }

        /// <summary>
        /// Starts the calculations.
        /// </summary>
        /// <param name="damXFile">The dam X file.</param>
        /// <param name="fewsInputFile">The fews input file.</param>
        /// <param name="fewsOutputFile">The fews output file.</param>
        /// <param name="calculationParametersFile"></param>
        /// <param name="filter"></param>
        internal void StartCalculations(string damXFile, string fewsInputFile, string fewsOutputFile, string calculationParametersFile = "", string filter = "")
        {
            // Blank names are rejected before any file lookup.
            if (string.IsNullOrWhiteSpace(damXFile)) { throw new ArgumentException("damXFile"); }
            if (string.IsNullOrWhiteSpace(fewsInputFile)) { throw new ArgumentException("fewsOutputFile"); }
            if (string.IsNullOrWhiteSpace(fewsOutputFile)) { throw new ArgumentException("fewsExportFile"); }

            if (!File.Exists(damXFile)) { throw new FileNotFoundException(damXFile); }

            // Names not found as given are looked up in this folder; for example, the DAMX file
            // "C:\p\a.damx" and the input "in.xml" give "C:\p\in.xml".
            var directory = Path.GetDirectoryName(damXFile) ?? ".\\";
            if (!File.Exists(fewsInputFile))
            {
                fewsInputFile = Path.Combine(directory, fewsInputFile);
                if (!File.Exists(fewsInputFile))
                {
                    throw new FileNotFoundException(fewsInputFile);
                }
            }

            if (!File.Exists(fewsOutputFile))
            {
                fewsOutputFile = Path.Combine(directory, fewsOutputFile);
                if (!File.Exists(fewsOutputFile))
                {
                    throw new FileNotFoundException(fewsOutputFile);
                }
            }

            // The parameters file gets the same lookup; an empty name resolves to the folder
            // itself, which File.Exists rejects, so a parameters file is required.
            if (!File.Exists(calculationParametersFile))
            {
                calculationParametersFile = Path.Combine(directory, calculationParametersFile);
                if (!File.Exists(calculationParametersFile))
                {
                    throw new FileNotFoundException(calculationParametersFile);
                }
            }

            // DamEngineRunner loads all data itself during Run, so only the file references and
            // the filter are set here.
            var modelRunner = new DamEngineRunner();
            modelRunner.ParametersFile = new FileInfo(calculationParametersFile);      
            
            // set the files
            modelRunner.FewsInputFile = new FileInfo(fewsInputFile);
            modelRunner.FewsOutputFile = new FileInfo(fewsOutputFile);
            modelRunner.DamXFile = new FileInfo(damXFile);
            modelRunner.Filter = filter;

            // Set before Run, whose initialization loads the DAMX data through DamProject.
            DamProject.SetTestProgramVersion("19.2");
            // Missing files still throw from here, but errors from the engine calls are logged
            // instead, and HasErrors reports them.
            modelRunner.Run();
        }

        #endregion
    }
}
