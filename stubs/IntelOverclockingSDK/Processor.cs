// Stand-in for the processor that the Intel XTU SDK tunes: one made-up 8-core laptop processor,
// held in memory, one per process. It is not the real SDK or device; see README.md.
using System.Collections.Generic;
using Intel.Overclocking.SDK.Tuning;

namespace Intel.Overclocking.SDK
{
    public static class Processor
    {
        public const string BrandString = "Intel(R) Core(TM) i7-12700H";

        private static readonly decimal[] NoLimit = { decimal.MaxValue };

        /// <summary>
        /// Every control at its default value. The memory controls need a reboot to take effect.
        /// </summary>
        internal static List<ClientTuningControl> CreateControls()
        {
            List<ClientTuningControl> controls = new List<ClientTuningControl>();
            decimal[] turboDefaults = { 47, 47, 45, 45, 43, 43, 42, 42 };
            uint[] turboIds = { 29, 30, 31, 32, 42, 43, 96, 97 };

            controls.Add(new ClientTuningControl(0, 24, false, Steps(8, 47, 1)));
            controls.Add(new ClientTuningControl(1, 100, false, new decimal[] { 100 }));
            controls.Add(new ClientTuningControl(2, 0, false, new decimal[] { 0 }, Steps(0.50m, 1.52m, 0.01m)));
            controls.Add(new ClientTuningControl(7, 22, true, Steps(10, 40, 1)));
            controls.Add(new ClientTuningControl(8, 22, true, Steps(10, 40, 1)));
            controls.Add(new ClientTuningControl(10, 52, true, Steps(20, 80, 1)));
            controls.Add(new ClientTuningControl(19, 16, true, Steps(8, 31, 1)));
            controls.Add(new ClientTuningControl(21, 560, true, Steps(100, 1000, 10)));
            controls.Add(new ClientTuningControl(22, 6, true, Steps(4, 20, 1)));
            controls.Add(new ClientTuningControl(23, 12, true, Steps(4, 30, 1)));
            controls.Add(new ClientTuningControl(25, 12, true, Steps(4, 30, 1)));
            for (int i = 0; i < turboIds.Length; i++)
            {
                controls.Add(new ClientTuningControl(turboIds[i], turboDefaults[i], false, Steps(8, 60, 1)));
            }
            controls.Add(new ClientTuningControl(34, 0, false, Steps(-500, 500, 1)));
            controls.Add(new ClientTuningControl(40, 34, true, Steps(16, 63, 1)));
            controls.Add(new ClientTuningControl(47, 90, false, new decimal[] { 0 }, Steps(10, 200, 1), NoLimit));
            controls.Add(new ClientTuningControl(48, 45, false, new decimal[] { 0 }, Steps(10, 200, 1), NoLimit));
            controls.Add(new ClientTuningControl(49, 1, false, Steps(0, 1, 1)));
            controls.Add(new ClientTuningControl(64, 0, true, Steps(0, 3, 1)));
            controls.Add(new ClientTuningControl(66, 28, false, NoLimit, new decimal[] { 1, 2, 4, 8, 16, 28, 32, 56, 64, 96, 128 }));
            controls.Add(new ClientTuningControl(73, 1.33m, true, new decimal[] { 1.00m, 1.33m }));
            controls.Add(new ClientTuningControl(76, 40, false, Steps(8, 47, 1)));
            controls.Add(new ClientTuningControl(88, 0, false, Steps(0, 1, 1)));
            controls.Add(new ClientTuningControl(102, decimal.MaxValue, false, NoLimit, Steps(20, 200, 1)));

            return controls;
        }

        private static IEnumerable<decimal> Steps(decimal first, decimal last, decimal step)
        {
            for (decimal value = first; value <= last; value += step)
            {
                yield return value;
            }
        }
    }
}
