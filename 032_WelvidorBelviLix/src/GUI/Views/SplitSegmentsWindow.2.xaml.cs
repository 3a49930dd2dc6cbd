/*
 * Holds the settings for a split-segments window. These are the element range, the level lists,
 * the chosen discipline, and separate split options for ventilation, piping and electrical. The
 * constructor fills in defaults. Properties mostly read and write the private fields directly.
 * List-valued setters copy into a fresh list and turn null into an empty list. The nested Series
 * type describes one selectable series entry, including its cut lengths. It raises a change
 * notification only when PropsChanged is called.
 */
using System;
using System.Collections.Generic;
using SysDrawImage = System.Drawing.Image;
namespace Welvidor.BelviLix.GUI.Views {
    public class SplitSegmentsWindowData {
        /// <summary>
        /// Range picks which elements are processed; the constructor starts it at CurrentView.
        /// </summary>
        public enum RangeType { Project, SelectObjects, CurrentView, SelectedObjects, Network, SelectedLevels }
        public enum Discipline { Ventilation, Piping, Electrical }
        /// <summary>
        /// Coupling handling mode. Every coupling setting for every discipline starts as Insert.
        /// </summary>
        public enum SplitMode { Insert, Leave, Erase }

        /// <summary>
        /// Sets defaults. The tolerance before a tap is 50 for ventilation and piping; electrical
        /// has no tolerance field. Minimum split and constant lengths start at 0 with constant
        /// length switched off. Each selected series starts as null, so readers must handle null
        /// until a series is chosen.
        /// </summary>
        public SplitSegmentsWindowData() {
            range = RangeType.CurrentView;
            availLevels = new List<string>();
            selLevels = new List<string>();
            selDiscipline = Discipline.Ventilation;

            ventRoundCouplings = SplitMode.Insert;
            ventRectCouplings = SplitMode.Insert;
            ventTolBeforeTap = 50;
            ventMinSplitLength = 0;
            ventUseConstLength = false;
            ventConstLength = 0;
            ventAdjustLastToStdLength = false;
            ventSeries = new List<Series>();
            ventSelSeries = null;
            ventCutLengths = new List<int>();

            pipeCouplings = SplitMode.Insert;
            pipeTolBeforeTap = 50;
            pipeMinSplitLength = 0;
            pipeUseConstLength = false;
            pipeConstLength = 0;
            pipeSeries = new List<Series>();
            pipeSelSeries = null;
            pipeCutLengths = new List<int>();

            eleCouplings = SplitMode.Insert;
            eleMinSplitLength = 0;
            eleUseConstLength = false;
            eleConstLength = 0;
            eleSeries = new List<Series>();
            eleSelSeries = null;
            eleCutLengths = new List<int>();

            // The callback starts unset, so any caller that invokes it must check for null first.
            assignCutLengths = null;
        }

        public RangeType Range { get => range; set => range = value; }
        /// <summary>
        /// The setter copies the items into a new list, so later changes to the caller's list are
        /// not seen here. A null value becomes an empty list, for example Count 0 after assigning
        /// null. The getter returns the stored list itself, so callers that modify it change this
        /// object's state.
        /// </summary>
        public List<string> AvailLevels { get => availLevels; set { availLevels = new List<string>(); if (value != null) { availLevels.AddRange(value); } } }
        public List<string> SelLevels { get => selLevels; set { selLevels = new List<string>(); if (value != null) { selLevels.AddRange(value); } } }
        public Discipline SelDiscipline { get => selDiscipline; set => selDiscipline = value; }

        public SplitMode VentRoundCouplings { get => ventRoundCouplings; set => ventRoundCouplings = value; }
        public SplitMode VentRectCouplings { get => ventRectCouplings; set => ventRectCouplings = value; }
        public int VentToleranceBeforeTap { get => ventTolBeforeTap; set => ventTolBeforeTap = value; }
        public int VentMinSplitLength { get => ventMinSplitLength; set => ventMinSplitLength = value; }
        public bool VentUseConstLength { get => ventUseConstLength; set => ventUseConstLength = value; }
        public int VentConstLength { get => ventConstLength; set => ventConstLength = value; }
        public bool VentAdjustLastToStdLength { get => ventAdjustLastToStdLength; set => ventAdjustLastToStdLength = value; }
        /// <summary>
        /// The list is copied, but the Series objects inside it are the same references. Editing a
        /// Series through either list affects both.
        /// </summary>
        public List<Series> VentSeries { get => ventSeries; set { ventSeries = new List<Series>(); if (value != null) { ventSeries.AddRange(value); } } }
        /// <summary>
        /// No check ties the selected series to an entry of VentSeries. Any Series, or null, is
        /// accepted.
        /// </summary>
        public Series VentSelSeries { get => ventSelSeries; set => ventSelSeries = value; }

        public SplitMode PipeCouplings { get => pipeCouplings; set => pipeCouplings = value; }
        public int PipeToleranceBeforeTap { get => pipeTolBeforeTap; set => pipeTolBeforeTap = value; }
        public int PipeMinSplitLength { get => pipeMinSplitLength; set => pipeMinSplitLength = value; }
        public bool PipeUseConstLength { get => pipeUseConstLength; set => pipeUseConstLength = value; }
        public int PipeConstLength { get => pipeConstLength; set => pipeConstLength = value; }
        public List<Series> PipeSeries { get => pipeSeries; set { pipeSeries = new List<Series>(); if (value != null) { pipeSeries.AddRange(value); } } }
        public Series PipeSelSeries { get => pipeSelSeries; set => pipeSelSeries = value; }

        public SplitMode EleCouplings { get => eleCouplings; set => eleCouplings = value; }
        public int EleMinSplitLength { get => eleMinSplitLength; set => eleMinSplitLength = value; }
        public bool EleUseConstLength { get => eleUseConstLength; set => eleUseConstLength = value; }
        public int EleConstLength { get => eleConstLength; set => eleConstLength = value; }
        public List<Series> EleSeries { get => eleSeries; set { eleSeries = new List<Series>(); if (value != null) { eleSeries.AddRange(value); } } }
        public Series EleSelSeries { get => eleSelSeries; set => eleSelSeries = value; }

        /// <summary>
        /// Only stored here. It takes an object and a list of double values, while Series keeps its
        /// cut lengths as strings.
        /// </summary>
        public Action<object, List<double>> AssignCutLengths { get => assignCutLengths; set => assignCutLengths = value; }

        /// <summary>
        /// The default text comes from the field initializer and can be replaced through the
        /// setter. The class itself never shows or checks against either message.
        /// </summary>
        public string MsgInvalidNumber { get => msgInvalidNumber; set => msgInvalidNumber = value; }
        public string MsgInvalidCutLength { get => msgInvalidCutLength; set => msgInvalidCutLength = value; }

        /// <summary>
        /// One row in a series list: two texts, an optional image, cut lengths kept as strings, and
        /// an arbitrary Tag object.
        /// </summary>
        public class Series : System.ComponentModel.INotifyPropertyChanged {
            private List<string> cutLengths;
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            public Series(string text1, string text2, SysDrawImage image, List<string> cutLengths, object tag) {
                Text1 = text1;
                Text2 = text2;
                Image = image;
                // Goes through the property setter, so the passed list is copied and null becomes
                // an empty list.
                CutLengths = cutLengths;
                Tag = tag;
            }
            public string Text1 { get; set; }
            public string Text2 { get; set; }
            public SysDrawImage Image { get; set; }
            public List<string> CutLengths { get => cutLengths; set { cutLengths = new List<string>(); if (value != null) { cutLengths.AddRange(value); } } }
            public object Tag { get; set; }
            /// <summary>
            /// The auto-properties do not raise PropertyChanged themselves, so callers must call
            /// this after changing values. An empty property name tells WPF-style bindings that
            /// every property may have changed.
            /// </summary>
            public void PropsChanged() { PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(string.Empty)); }
        }

        private RangeType range;
        private List<string> availLevels;
        private List<string> selLevels;
        private Discipline selDiscipline;

        private SplitMode ventRoundCouplings;
        private SplitMode ventRectCouplings;
        private int ventTolBeforeTap;
        private int ventMinSplitLength;
        private bool ventUseConstLength;
        private int ventConstLength;
        private bool ventAdjustLastToStdLength;
        private List<Series> ventSeries;
        private Series ventSelSeries;
        private List<int> ventCutLengths;

        private SplitMode pipeCouplings;
        private int pipeTolBeforeTap;
        private int pipeMinSplitLength;
        private bool pipeUseConstLength;
        private int pipeConstLength;
        private List<Series> pipeSeries;
        private Series pipeSelSeries;
        private List<int> pipeCutLengths;

        private SplitMode eleCouplings;
        private int eleMinSplitLength;
        private bool eleUseConstLength;
        private int eleConstLength;
        private List<Series> eleSeries;
        private Series eleSelSeries;
        private List<int> eleCutLengths;

        private Action<object, List<double>> assignCutLengths;
        /// <summary>
        /// These are the defaults returned by MsgInvalidNumber and MsgInvalidCutLength until a
        /// caller assigns other text.
        /// </summary>
        private string msgInvalidNumber = "Invalid number.";
        private string msgInvalidCutLength = "Invalid cut length (must be at least 100 mm).";
    }
}
