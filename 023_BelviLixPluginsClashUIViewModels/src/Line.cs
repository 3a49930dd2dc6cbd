/*
 * Holds one named, level-tagged item for binding, with a checked state and a fixed polyline shape.
 * Setting IsChecked notifies bindings, then reports the name and new state through
 * CheckBoxChangeDelegate. CheckedWithoutUpdateTable only notifies. The delegate must be assigned
 * before IsChecked is set or HandlingChecked runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BelviLix.Plugins.Clash.UI.ViewModels {
    public class Line : System.ComponentModel.INotifyPropertyChanged {
        public Boolean m_isChecked;
        private PointCollection m_points;

        public Line(String name, String level, double levelHeight) {
            this.Name = name;
            this.Level = level;
            this.LevelHeight = levelHeight;
            // Sets the field instead of IsChecked, so construction does not invoke the
            // still-unassigned delegate.
            this.m_isChecked = true;
            this.SetPolylinePoints();
        }
        public String Name { get; set; }
        public String Level { get; set; }
        public double X { get; set; }
        public double LevelHeight { get; set; }
        public DHandleCheckBoxChange CheckBoxChangeDelegate { get; set; }
        public Boolean IsChecked {
            get {
                return m_isChecked;
            }
            set {
                m_isChecked = value;
                this.RaisePropertyChanged("IsChecked");
                String err = "";
                // Throws if no delegate is assigned. The error text returned by reference is not
                // read.
                CheckBoxChangeDelegate(Name, m_isChecked, ref err);
            }
        }
        public void CheckedWithoutUpdateTable(bool value) {
            m_isChecked = value;
            this.RaisePropertyChanged("IsChecked");
        }
        public PointCollection Points {
            get {
                return this.m_points;
            }
        }
        /// <summary>
        /// Every instance gets the same four points, whatever its name or level: (110,20), (40,20),
        /// (50,30), (60,20), a horizontal run ending in a small V around (50,30).
        /// </summary>
        private void SetPolylinePoints() {
            this.m_points = new PointCollection();
            Point middlePoint = new Point(50d, 30d);
            m_points.Add(new Point(110d, (20d)));
            m_points.Add(new Point(middlePoint.X - 10d, (20d)));
            m_points.Add(middlePoint);
            m_points.Add(new Point(middlePoint.X + 10d, (20d)));
        }
        public void HandlingChecked(System.Object sender, RoutedEventArgs e) {
            String err = "";
            // Reports the stored state without changing it or raising PropertyChanged.
            CheckBoxChangeDelegate(Name, m_isChecked, ref err);
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName) {
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
