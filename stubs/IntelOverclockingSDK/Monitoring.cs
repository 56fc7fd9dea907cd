// Stand-in for the monitoring part of the Intel XTU SDK: the readings of the in-memory processor
// of Processor.cs. It is not the real SDK; see README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using Intel.Overclocking.SDK.Tuning;

namespace Intel.Overclocking.SDK.Monitoring
{
    public class ClientMonitor
    {
        internal ClientMonitor(uint id, decimal maximum, Func<decimal> read)
        {
            Id = id;
            Maximum = maximum;
            Read = read;
        }

        public uint Id { get; private set; }
        public decimal Maximum { get; private set; }

        internal Func<decimal> Read { get; private set; }
    }

    public class MonitorLibrary
    {
        public static readonly MonitorLibrary Instance = new MonitorLibrary();

        private readonly List<ClientMonitor> monitors;

        private MonitorLibrary()
        {
            TuningLibrary tuning = TuningLibrary.Instance;
            monitors = new List<ClientMonitor>
            {
                // Core frequency in GHz: the 1-core turbo ratio times the bus clock in MHz.
                new ClientMonitor(5, tuning.Find(29).GetMaxPossibleValue() * tuning.Find(1).ActiveValue / 1000,
                    () => tuning.Find(29).ActiveValue * tuning.Find(1).ActiveValue / 1000),
                // Memory frequency in MHz: the reference clock times the memory ratio times 100.
                new ClientMonitor(17, 3200, () => tuning.Find(73).ActiveValue * tuning.Find(19).ActiveValue * 100),
                new ClientMonitor(2701131777, 100, () => 45),
                new ClientMonitor(2768240644, 2, () => 1.05m)
            };
        }

        public List<ClientMonitor> GetAvailableMonitors()
        {
            return new List<ClientMonitor>(monitors);
        }

        public decimal GetValue(uint id)
        {
            return monitors.First(monitor => monitor.Id == id).Read();
        }
    }
}
