// Stand-in for the tuning part of the Intel XTU SDK, over the in-memory processor of Processor.cs.
// It is not the real SDK; see README.md.
using System.Collections.Generic;
using System.Linq;

namespace Intel.Overclocking.SDK.Tuning
{
    public class ClientTuningControl
    {
        public ClientTuningControl(uint id, decimal defaultValue, bool requiresReboot, params IEnumerable<decimal>[] supportedValues)
        {
            Id = id;
            ActiveValue = defaultValue;
            DefaultValue = defaultValue;
            RequiresReboot = requiresReboot;
            SupportedValues = supportedValues.SelectMany(values => values).ToList();
        }

        public uint Id { get; private set; }
        public decimal ActiveValue { get; internal set; }
        public decimal DefaultValue { get; private set; }
        public List<decimal> SupportedValues { get; private set; }
        public bool RequiresReboot { get; private set; }

        /// <summary>
        /// decimal.MaxValue in the supported list means "no limit" and is not a bound.
        /// </summary>
        public decimal GetMinPossibleValue()
        {
            return SupportedValues.Where(value => value != decimal.MaxValue).Min();
        }

        public decimal GetMaxPossibleValue()
        {
            return SupportedValues.Where(value => value != decimal.MaxValue).Max();
        }
    }

    public interface ITuningLibrary
    {
        List<ClientTuningControl> GetAvailableControls();

        bool Tune(uint id, decimal value, out bool rebootRequired);
    }

    public class TuningLibrary : ITuningLibrary
    {
        public static readonly TuningLibrary Instance = new TuningLibrary();

        private readonly List<ClientTuningControl> controls = Processor.CreateControls();

        private TuningLibrary()
        {
        }

        /// <summary>
        /// A copy of each control that is available now: PL2 (47) only while PL2 is enabled (49),
        /// the voltage override mode (88) only while an override voltage (2) is set.
        /// </summary>
        public List<ClientTuningControl> GetAvailableControls()
        {
            return controls
                .Where(control => (control.Id != 47 || Find(49).ActiveValue == 1) && (control.Id != 88 || Find(2).ActiveValue != 0))
                .Select(control => new ClientTuningControl(control.Id, control.DefaultValue, control.RequiresReboot, control.SupportedValues) { ActiveValue = control.ActiveValue })
                .ToList();
        }

        /// <summary>
        /// An unknown id or a value outside the supported list changes nothing and returns false.
        /// </summary>
        public bool Tune(uint id, decimal value, out bool rebootRequired)
        {
            rebootRequired = false;
            ClientTuningControl control = Find(id);
            if (control == null || !control.SupportedValues.Contains(value))
            {
                return false;
            }

            // The supported entry is kept, so that its scale (1.00, not 1) is what is read back.
            control.ActiveValue = control.SupportedValues.Find(supported => supported == value);
            rebootRequired = control.RequiresReboot;
            return true;
        }

        internal ClientTuningControl Find(uint id)
        {
            return controls.Find(control => control.Id == id);
        }
    }
}
