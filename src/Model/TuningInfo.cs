using System.Collections.Generic;
using Intel.Overclocking.SDK.Tuning;

namespace CPU_DRAM_OC.Model
{
    public class TuningInfo
    {
        /// <summary>
        /// The controls as the tuning library lists them now. It asks TuningLibrary.Instance, the
        /// library that MainWindow tunes through, so a refresh after Save shows what was tuned.
        /// </summary>
        public List<ClientTuningControl> GetAvailableControls()
        {
            return TuningLibrary.Instance.GetAvailableControls();
        }
    }
}
