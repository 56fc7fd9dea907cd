/*
 * Passes monitor queries straight to MonitorLibrary.Instance, both to list the available monitors
 * and to read one monitor's current value by id.
 */
using System.Collections.Generic;
using Intel.Overclocking.SDK.Monitoring;

namespace CPU_DRAM_OC.Model
{
    public class MonitorInfo
    {
        public List<ClientMonitor> GetAvailableMonitors()
        {
            return MonitorLibrary.Instance.GetAvailableMonitors();
        }

        public decimal GetMonitorValue(uint id)
        {
            return MonitorLibrary.Instance.GetValue(id);
        }
    }
}
