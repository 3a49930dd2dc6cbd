using System;
using System.Collections.Generic;
using System.Globalization;
using BrowserControlLib.WPF.ViewModels;

namespace QProductBrowse.SrcProperties.ViewModels
{
    /// <summary>
    /// The operation point values of a product's processes as the user sees and types them: flow,
    /// pressure drop, velocity, adjustment and sound, by process id.
    /// </summary>
    public class ProductDataInputVM : CBaseViewModel
    {
        private readonly Dictionary<int, ProductDataInputValueVM> pressures = new Dictionary<int, ProductDataInputValueVM>();
        private readonly Dictionary<int, ProductDataInputValueVM> velocities = new Dictionary<int, ProductDataInputValueVM>();
        private readonly Dictionary<int, ProductDataInputValueVM> sounds = new Dictionary<int, ProductDataInputValueVM>();
        private readonly Dictionary<int, ProductDataInputValueVM> adjustments = new Dictionary<int, ProductDataInputValueVM>();
        private readonly Dictionary<int, string> soundLabels = new Dictionary<int, string>();
        private readonly HashSet<int> lockedAdjustments = new HashSet<int>();

        /// <summary>The name of the view template for the values (e.g. "AirTerminal").</summary>
        public string TemplateName { get; set; }

        public bool hasAdjustments { get; set; }

        public bool hasSoundData { get; set; }

        /// <summary>The flow value of each process; the user may type it.</summary>
        public Dictionary<int, ProductDataInputValueVM> flows { get; } = new Dictionary<int, ProductDataInputValueVM>();

        /// <summary>Raised when the user types a value.</summary>
        public event EventHandler InputValueChanged;

        public void initProcess(int process, ProductDataInputValueVM flow, string soundLabel, ProductDataInputValueVM pressure,
            ProductDataInputValueVM velocity, ProductDataInputValueVM sound)
        {
            flows[process] = flow;
            pressures[process] = pressure;
            velocities[process] = velocity;
            sounds[process] = sound;
            soundLabels[process] = soundLabel;
            adjustments[process] = new ProductDataInputValueVM();
            flow.ValueEdited += (s, e) => InputValueChanged?.Invoke(this, EventArgs.Empty);
            OnPropertyChanged(null);
        }

        public void setData(int process, string flow, string pressure, string velocity, string adjustment, string sound)
        {
            Set(flows, process, flow);
            Set(pressures, process, pressure);
            Set(velocities, process, velocity);
            Set(adjustments, process, adjustment);
            Set(sounds, process, sound);
        }

        private static void Set(Dictionary<int, ProductDataInputValueVM> values, int process, string value)
        {
            if (values.TryGetValue(process, out var vm)) vm.SetFromProcess(value);
        }

        /// <summary>The flow of the process as a number; false when none is set or it does not parse.</summary>
        public bool getFlow(int process, out float flow) => TryParse(flows, process, out flow);

        public void lockAdjustment(int process, bool locked)
        {
            if (locked) lockedAdjustments.Add(process); else lockedAdjustments.Remove(process);
        }

        public bool isAdjustmentLocked(int process) => lockedAdjustments.Contains(process);

        public bool getAdjustment(int process, out float adjustment) => TryParse(adjustments, process, out adjustment);

        private static bool TryParse(Dictionary<int, ProductDataInputValueVM> values, int process, out float value)
        {
            value = 0;
            return values.TryGetValue(process, out var vm) && vm.DataValue != null
                && float.TryParse(vm.DataValue.Split(' ')[0], NumberStyles.Float, CultureInfo.CurrentCulture, out value);
        }
    }
}
