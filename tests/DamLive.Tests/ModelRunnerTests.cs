/*
 * Tests the live model runner's base behaviour on a copy of the example files. Without a delegate,
 * a run logs a warning, removes old files from the stability and piping working folders, and
 * writes the input series to the output file unchanged. With a delegate, a run passes its project
 * data, input series, parameters, paths and filter to the delegate, then writes what the delegate
 * added. Loading refuses a project file that is newer than the program.
 */
namespace Quarovan.Dam.Application.Live.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using Quarovan.Dam.Data;
    using Xunit;

    public class ModelRunnerTests
    {
        [Fact]
        public void Run_WithoutDelegate_WarnsAndWritesTheInputSeries()
        {
            var folder = TestData.CopyExamples();
            var stability = Directory.CreateDirectory(Path.Combine(folder, "dike.Calc", "Stability")).FullName;
            var piping = Directory.CreateDirectory(Path.Combine(folder, "dike.Calc", "Piping")).FullName;
            // These placeholder files in the working folders are checked again after the run,
            // which must have removed them even though nothing was calculated.
            File.WriteAllText(Path.Combine(stability, "old.sti"), "");
            File.WriteAllText(Path.Combine(piping, "old.txt"), "");
            var log = TestData.CaptureLog();
            var runner = CreateRunner(folder);

            runner.Run();

            Assert.Contains("No model runner set to delegate the processing of the time series to", log.Messages());
            Assert.False(File.Exists(Path.Combine(stability, "old.sti")));
            Assert.False(File.Exists(Path.Combine(piping, "old.txt")));
            // The output is compared field by field with the input, because with no delegate the
            // run writes the input series back unchanged.
            var input = TimeSerieCollection.LoadFromFile(runner.FewsInputFile);
            var output = TimeSerieCollection.LoadFromFile(runner.FewsOutputFile);
            Assert.Equal(input.TimeZone, output.TimeZone);
            Assert.Equal(input.Series.Count, output.Series.Count);
            // Zip pairs the series by position, so the output must keep the input's order as well
            // as its count.
            foreach (var pair in input.Series.Zip(output.Series))
            {
                // The header fields are packed into arrays, so a single failure shows the whole
                // row of both series.
                Assert.Equal(
                    new object[] { pair.First.Type, pair.First.LocationId, pair.First.ParameterId, pair.First.TimeStepUnit, pair.First.TimeStepMultiplier, pair.First.StartDateTime, pair.First.EndDateTime, pair.First.MissVal, pair.First.Units },
                    new object[] { pair.Second.Type, pair.Second.LocationId, pair.Second.ParameterId, pair.Second.TimeStepUnit, pair.Second.TimeStepMultiplier, pair.Second.StartDateTime, pair.Second.EndDateTime, pair.Second.MissVal, pair.Second.Units });
                // Entries are compared as (DateTime, Value, Flag) tuples, so a changed value, flag
                // or time step fails the test.
                Assert.Equal(pair.First.Entries.Select(e => (e.DateTime, e.Value, e.Flag)), pair.Second.Entries.Select(e => (e.DateTime, e.Value, e.Flag)));
            }

            // This confirms that the example data holds a -999 value, so the comparison above
            // shows that such a value is copied and not dropped.
            Assert.Contains(-999, output.Series[0].Entries.Select(e => e.Value));
        }

        [Fact]
        public void Run_WithDelegate_HandsEverythingOnAndWritesItsOutput()
        {
            var folder = TestData.CopyExamples();
            var runner = CreateRunner(folder);
            var receiver = new AddingRunner();
            // The filter is set before the run, so the delegate receives it as given.
            runner.Filter = "LocA";
            runner.RunnerDelegate = receiver;

            runner.Run();

            // Assert.Same requires the delegate to get the runner's own instances of the project
            // data and input series, not copies.
            Assert.Same(runner.ProjectData, receiver.ProjectData);
            Assert.Same(runner.InputTimeSeriesCollection, receiver.InputTimeSeriesCollection);
            // The calculation parameters handed over have the WTI piping module switched on.
            Assert.True(receiver.CalculationParameters.CalculationModules.PipingWti);
            Assert.Equal(Path.Combine(folder, "dike.Calc"), receiver.WorkingPath);
            Assert.Equal(Path.Combine(folder, "dike.Calc", "Stability"), receiver.StabilityWorkingPath);
            Assert.Equal(Path.Combine(folder, "dike.Calc", "Piping"), receiver.PipingWorkingPath);
            Assert.Equal("LocA", receiver.Filter);
            var output = TimeSerieCollection.LoadFromFile(runner.FewsOutputFile);
            // The two WaterLevel series come first and the delegate's series last, so the output
            // collection already holds the input series when the delegate runs, and everything it
            // adds is written after it.
            Assert.Equal(new[] { "WaterLevel", "WaterLevel", "Added" }, output.Series.Select(s => s.ParameterId));
        }

        [Fact]
        public void LoadData_NewerProjectVersion_IsRefused()
        {
            var damx = Path.Combine(TestData.CopyExamples(), "dike.damx");
            // The project file's version becomes 20.0, while the program version is set to 19.2. A
            // project that is newer than the program must then be rejected with
            // InvalidOperationException.
            File.WriteAllText(damx, File.ReadAllText(damx).Replace("<Version>19.1</Version>", "<Version>20.0</Version>"));
            DamProject.SetTestProgramVersion("19.2");

            Assert.Throws<InvalidOperationException>(() => DamProject.LoadData(damx));
        }

        /// <summary>
        /// Every path points into the folder given by the caller, so each test works on its own
        /// copy, which it may edit before the run.
        /// </summary>
        private static ModelRunner CreateRunner(string folder)
        {
            return new ModelRunner
                {
                    DamXFile = new FileInfo(Path.Combine(folder, "dike.damx")),
                    FewsInputFile = new FileInfo(Path.Combine(folder, "live.InputTimeSeries.xml")),
                    FewsOutputFile = new FileInfo(Path.Combine(folder, "out.xml")),
                    ParametersFile = new FileInfo(Path.Combine(folder, "live.ParametersFile.xml"))
                };
        }

        /// <summary>
        /// A caller's runner that adds one series to the output.
        /// </summary>
        private class AddingRunner : ModelRunner
        {
            /// <summary>
            /// Copies only the header of the first input series under the parameter id "Added",
            /// with no entries, which is enough to find it in the written output.
            /// </summary>
            public override void Run()
            {
                var added = this.InputTimeSeriesCollection.Series[0];
                this.OutputTimeSeriesCollection.Series.Add(new TimeSerie
                    {
                        Type = added.Type, LocationId = added.LocationId, ParameterId = "Added", TimeStepUnit = added.TimeStepUnit, Units = "-"
                    });
            }
        }
    }
}
