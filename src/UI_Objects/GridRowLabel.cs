/*
 * Holds the date, row type and display state of one schedule grid row label. Label, MarkComplete
 * and Collapsed raise change notifications through SetValue. UpdateCollapse translates a collapse
 * request into per-type changes.
 */
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;

namespace JW_Scheduler.UI_Objects {
    public class GridRowLabel : ObservableObject {
        public GridRowLabel(DateTime dt, GridRowTypes rowType, bool manual) {
            Date = dt;
            RowType = rowType;
            ManualArrangements = manual;
        }

        /// <summary>
        /// Builds a plain label row; RowType has no setter, so the constructors are the only place
        /// it is fixed, and the other constructor leaves Label null.
        /// </summary>
        public GridRowLabel(DateTime dt, string label, DateTime startTime) {
            Date = dt;
            Label = label;
            StartTime = startTime;
            RowType = GridRowTypes.Label;
        }

        private bool _collapsed;
        private string _label;
        public string Label {
            get => _label;
            set => SetValue(ref _label, value);
        }

        private string _markComplete;
        public string MarkComplete {
            get => _markComplete;
            set => SetValue(ref _markComplete, value);
        }
        public DateTime Date { get; set; }
        public GridRowTypes RowType { get; } = GridRowTypes.Label;

        public DateTime StartTime { get; set; }

        public bool ManualArrangements { get; set; }

        public bool Collapsed {
            get => _collapsed;
            set => SetValue(ref _collapsed, value);
        }

        /// <summary>
        /// Equal values return early, so no notification fires; CallerMemberName fills in the
        /// calling property's name.
        /// </summary>
        private void SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null) {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// TimeButtons rows are always kept expanded and only flip their text, so collapse true
        /// gives "Uncomplete". LastWeekAssigned, Goals and Highlights follow the flag. Any other
        /// row type is left unchanged.
        /// </summary>
        public void UpdateCollapse(bool collapse) {
            switch (RowType) {
                case GridRowTypes.TimeButtons:
                    Collapsed = false;
                    MarkComplete = collapse ? "Uncomplete" : "Complete";
                    break;
                case GridRowTypes.LastWeekAssigned:
                case GridRowTypes.Goals:
                case GridRowTypes.Highlights:
                    Collapsed = collapse;
                    break;
            }
        }
    }

    public enum RowCollapseVisibility {
        Visible,
        Collapsed
    }
}
