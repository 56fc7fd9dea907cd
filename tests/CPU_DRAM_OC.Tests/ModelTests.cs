/*
 * xUnit tests check that the model classes read through the same SDK singletons that tuning writes
 * to, and that FileExec blocks until its child process ends. The tune test writes through
 * TuningLibrary.Instance and reads back through TuningInfo. The monitor test derives the expected
 * core frequency from two control values. The FileExec test has a shell write a file after a
 * delay, then reads it.
 */
using System;
using System.IO;
using CPU_DRAM_OC.Control;
using CPU_DRAM_OC.Model;
using Intel.Overclocking.SDK;
using Intel.Overclocking.SDK.Tuning;
using Xunit;

namespace CPU_DRAM_OC.Tests
{
    // One class, so that the tests that tune the one in-memory processor run one after another.
    public class ModelTests
    {
        [Fact]
        public void RefreshAfterTuneShowsTheNewActiveValue()
        {
            TuningInfo tuningInfo = new TuningInfo();
            ClientTuningControl before = tuningInfo.GetAvailableControls().Find(x => x.Id == 30);
            // Picks a value that differs from the current one, so the final assert proves the tune
            // took effect: 46 gives 45, anything else gives 46.
            decimal value = before.ActiveValue == 46 ? 45 : 46;

            // MainWindow tunes through TuningLibrary.Instance, as Set_TuningID does.
            ITuningLibrary setTuning = TuningLibrary.Instance;
            Assert.True(setTuning.Tune(30, value, out bool reboot));

            Assert.Equal(value, tuningInfo.GetAvailableControls().Find(x => x.Id == 30).ActiveValue);
        }

        [Fact]
        public void MonitorValueIsTheAskedMonitorsReading()
        {
            TuningInfo tuningInfo = new TuningInfo();
            decimal ratio = tuningInfo.GetAvailableControls().Find(x => x.Id == 29).ActiveValue;
            decimal busClock = tuningInfo.GetAvailableControls().Find(x => x.Id == 1).ActiveValue;
            MonitorInfo monitor = new MonitorInfo();

            Assert.Contains(monitor.GetAvailableMonitors(), x => x.Id == 5);
            // For example, ratio 47 and bus clock 100 give 47 * 100 / 1000 = 4.7.
            Assert.Equal(ratio * busClock / 1000, Convert.ToDecimal(monitor.GetMonitorValue(5)));
        }

        [Fact]
        public void FirstServiceEntryIsTheProcessorBrandString()
        {
            Assert.Equal(Processor.BrandString, new ServiceInfo().GetServiceInfoList()[0].Data);
        }

        [Fact]
        public void FileExecRunsTheProgramWithItsArgumentsAndWaitsForIt()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                // The sleep comes before the write, so the file exists on return only if FileExec
                // waited; this needs an sh program on the path.
                new WMIEvent().FileExec("sh", "-c \"sleep 0.3; echo done > '" + file + "'\"");

                Assert.Equal("done", File.ReadAllText(file).Trim());
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
