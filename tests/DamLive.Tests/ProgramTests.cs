/*
 * Runs the live program from start to end against the stub engine, licence and command-line
 * parser. The tests cover a refused licence, usage and option errors, full runs that give one
 * factor series per module and location, filtering, and invalid input. They also cover a location
 * with no water levels and an engine output file that cannot be written. The last test checks that
 * the slip-circle user settings reach the engine input field by field. Each run works on its own
 * copy of the example files.
 */
namespace Quarovan.Dam.Application.Live.Tests
{
    using System.IO;
    using System.Linq;
    using Quarovan.Dam.Data;
    using Quarovan.Dam.Data.DamEngineIo;
    using Quarovan.DamEngine.Io.XmlInput;
    using Xunit;

    public class ProgramTests
    {
        [Fact]
        public void Main_WithoutLicence_LogsRefusalAndDoesNotRun()
        {
            var folder = TestData.CopyExamples();
            var log = TestData.CaptureLog();
            var outputFile = Path.Combine(folder, "out.xml");

            // The licence stub never grants a licence, so Main must stop before the model runner
            // starts and before any output file is written.
            TestData.CallProgram("Main", "-d", Path.Combine(folder, "dike.damx"), "-o", outputFile);

            Assert.Contains("There was an unexpected error. Program terminated: No license found for DamLive", log.Messages());
            Assert.DoesNotContain("Model runner started", log.Messages());
            Assert.False(File.Exists(outputFile));
        }

        [Fact]
        public void Run_WithBadOptionsOrHelp_PrintsUsage()
        {
            // With no arguments, the required -d option is missing. The parser reports it with its
            // short and long names, and the usage text lists it under ERROR(S): indented by two
            // spaces.
            var missing = TestData.CallProgram("Run");
            Assert.Contains("Usage: damlive", missing);
            Assert.Contains("ERROR(S):" + System.Environment.NewLine + "  -d, --damxFile is required and missing.", missing);

            // In the stub parser an unknown option consumes no value. The "1" that follows is
            // therefore also reported, and the assertion checks only the line for -z.
            var unknown = TestData.CallProgram("Run", "-d", "dike.damx", "-z", "1");
            Assert.Contains("  -z is an unknown option.", unknown);

            var help = TestData.CallProgram("Run", "--help");
            Assert.StartsWith(System.Environment.NewLine + "DamLive 19.2.0.0" + System.Environment.NewLine + "Copyright (C) 2012 Quarovan", help);
            Assert.Contains("  -p, --paramFile", help);
            Assert.DoesNotContain("ERROR(S):", help);
        }

        [Fact]
        public void Run_OnExamples_WritesFactorSeriesOfEveryModule()
        {
            var folder = TestData.CopyExamples();
            var outputFile = Path.Combine(folder, "out.xml");

            TestData.CallProgram("Run", "-d", Path.Combine(folder, "dike.damx"), "-i", "live.InputTimeSeries.xml", "-o", outputFile, "-p", "live.ParametersFile.xml");

            // The first byte must be '<', so the file may have no byte order mark and no leading
            // whitespace.
            Assert.Equal((byte)'<', File.ReadAllBytes(outputFile)[0]);
            Assert.True(File.Exists(Path.Combine(folder, "EngineOutputFile.xml")));
            var series = TimeSerieCollection.LoadFromFile(new FileInfo(outputFile)).Series;
            // The engine names each series after its mechanism, adds the piping model for piping,
            // and ends with "Factor". LocA must therefore get its five modules in this order.
            Assert.Equal(
                new[] { "StabilityInnerFactor", "StabilityOuterFactor", "PipingBlighFactor", "PipingSellmeijerFactor", "PipingWtiFactor" },
                series.Where(s => s.LocationId == "LocA").Select(s => s.ParameterId));
            // Ten series come from five modules times the two example locations.
            Assert.Equal(10, series.Count);
            // The engine's factor is (DikeTopLevel - PolderLevel) / (level - PolderLevel). LocA
            // has a dike top of 5 and a polder level of 0, as the validation test's message shows.
            // A water level of 1 then gives 5, 2 gives 2.5, and 2.5 gives 2. Any level above the
            // polder level gives a positive factor, so -999 can only be the series' missing value
            // passed through.
            Assert.Equal(new[] { 5, 2.5, -999, 2 }, series.First(s => s.LocationId == "LocA").Entries.Select(e => e.Value));
            Assert.Equal(new[] { 2, 5, 2.5, 1.25 }, series.First(s => s.LocationId == "LocB").Entries.Select(e => e.Value));
        }

        [Fact]
        public void Run_WithFilter_CalculatesOnlyTheNamedLocations()
        {
            var runner = CreateRunner(TestData.CopyExamples());
            runner.Filter = "LocB";

            // Initialize is called twice on purpose: the location jobs must not be added a second
            // time.
            runner.Initialize();
            runner.Initialize();
            runner.Run();

            // Both locations stay in the project, but the filter leaves only LocB selected. The
            // output therefore holds just LocB's five module series.
            Assert.Equal(2, runner.DamProjectData.LocationJobs.Count);
            Assert.Equal("LocB", runner.DamProjectData.SelectedLocationJobs.Single().Location.Name);
            var series = TimeSerieCollection.LoadFromFile(runner.FewsOutputFile).Series;
            Assert.Equal(5, series.Count);
            Assert.All(series, s => Assert.Equal("LocB", s.LocationId));
        }

        [Fact]
        public void StartCalculations_WithoutParametersFile_Throws()
        {
            var folder = TestData.CopyExamples();
            var damx = Path.Combine(folder, "dike.damx");

            // A parameters file that is not in the example folder must surface as
            // FileNotFoundException, not be swallowed by the calculation.
            Assert.Throws<FileNotFoundException>(() => new Program().StartCalculations(damx, "live.InputTimeSeries.xml", damx, "missing.xml"));
        }

        [Fact]
        public void Run_WithInvalidLocation_LogsValidationFailureAndWritesFile()
        {
            var folder = TestData.CopyExamples();
            var damx = Path.Combine(folder, "dike.damx");
            // A dike top of 0 at a polder level of 0 breaks the engine's rule that the dike top
            // lies above the polder level. Validation fails and gives the message checked below.
            File.WriteAllText(damx, File.ReadAllText(damx).Replace("<DikeTopLevel>5</DikeTopLevel>", "<DikeTopLevel>0</DikeTopLevel>"));
            var log = TestData.CaptureLog();
            var runner = CreateRunner(folder);

            runner.Run();

            Assert.Contains("Validation of input failed.", log.Messages());
            Assert.Contains("Location LocA: the dike top level 0 is not above the polder level 0.", log.Messages());
            // After a failed validation, the output file is still written, but it holds no series.
            Assert.Empty(TimeSerieCollection.LoadFromFile(runner.FewsOutputFile).Series);
        }

        [Fact]
        public void Run_LocationWithoutWaterLevels_LogsErrorAndHasErrors()
        {
            var folder = TestData.CopyExamples();
            var damx = Path.Combine(folder, "dike.damx");
            // After the rename, no input series has LocationId LocC and none matches a sensor. The
            // engine reports the missing series for that location and goes on with LocB.
            File.WriteAllText(damx, File.ReadAllText(damx).Replace("<Name>LocA</Name>", "<Name>LocC</Name>"));
            var log = TestData.CaptureLog();
            var runner = CreateRunner(folder);

            runner.Run();

            Assert.Contains("Location LocC: no water level series found.", log.Messages());
            Assert.True(runner.HasErrors);
            // LocB's five module series are still written even though the run has errors.
            Assert.Equal(5, TimeSerieCollection.LoadFromFile(runner.FewsOutputFile).Series.Count);
        }

        [Fact]
        public void Run_EngineCallThrows_LogsModuleFailureAndHasErrors()
        {
            var folder = TestData.CopyExamples();
            // A folder now occupies the path where a run writes EngineOutputFile.xml, so creating
            // that file fails. The failure is logged against the first module, Stability Inside.
            Directory.CreateDirectory(Path.Combine(folder, "EngineOutputFile.xml"));
            var log = TestData.CaptureLog();
            var runner = CreateRunner(folder);

            runner.Run();

            Assert.Contains("During the Stability Inside calculation, (some) errors occured, see the output files.", log.Messages());
            Assert.True(runner.HasErrors);
        }

        [Fact]
        public void ReadUserSettingsSlipCircleDefinition_SettingsReachTheEngineInput()
        {
            var runner = new DamEngineRunner();
            var project = new DamProjectData { InputTimeSerieCollection = new TimeSerieCollection() };
            var parameters = project.DamProjectCalculationSpecification.CurrentSpecification.FailureMechanismeParamatersMStab.MStabParameters;
            // The grid size is set here so that its value must come from the user settings read
            // below to pass the comparison.
            parameters.SlipCircleDefinition.GridSizeDetermination = GridSizeDetermination.Specified;

            runner.ReadUserSettingsSlipCircleDefinition(parameters.SlipCircleDefinition);
            var input = FillXmlInputFromDamUi.CreateInput(project);

            // Each SlipCircleDefinition property must have a setting named "SlipCircle" plus the
            // property name, and an InputStabilityParameters field with the same name. A missing
            // field makes GetField return null and fails the test.
            foreach (var property in typeof(SlipCircleDefinition).GetProperties())
            {
                var setting = Properties.Settings.Default["SlipCircle" + property.Name].ToString();
                // The values are compared as strings, so an enum setting matches the engine
                // input's string field of the same text.
                Assert.Equal(setting, typeof(InputStabilityParameters).GetField(property.Name).GetValue(input.StabilityParameters).ToString());
            }
        }

        private static DamEngineRunner CreateRunner(string folder)
        {
            return new DamEngineRunner
                {
                    DamXFile = new FileInfo(Path.Combine(folder, "dike.damx")),
                    FewsInputFile = new FileInfo(Path.Combine(folder, "live.InputTimeSeries.xml")),
                    FewsOutputFile = new FileInfo(Path.Combine(folder, "out.xml")),
                    ParametersFile = new FileInfo(Path.Combine(folder, "live.ParametersFile.xml"))
                };
        }
    }
}
