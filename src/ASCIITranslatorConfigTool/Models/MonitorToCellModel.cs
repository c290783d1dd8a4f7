/*
 * Maps one ASCII monitor number to a target monitor and cell, all as ints, and adds VxMonitorName
 * as an editable label. GetVxMonitorToCell exports only the three numbers, so the label is not
 * written out and is rebuilt from VxMonitor whenever the model is loaded from
 * ASCIIEvents.MonitorToCell.
 */
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class MonitorToCellModel : SeObservableObject
    {
        private int _asciiMonitor;
        private int _vxCell;
        private int _vxMonitor;
        private string _vxMonitorName;

        public MonitorToCellModel()
        {
            // All numbers default to 0, so the label starts as "0".
            ASCIIMonitor = 0;
            VxMonitor = 0;
            VxCell = 0;
            VxMonitorName = VxMonitor.ToString();
        }

        public MonitorToCellModel(MonitorToCellModel other)
        {
            // A null source leaves the numbers at 0 and VxMonitorName unassigned (null).
            if (other == null)
            {
                return;
            }

            ASCIIMonitor = other.ASCIIMonitor;
            VxMonitor = other.VxMonitor;
            VxCell = other.VxCell;
            // An empty or null label falls back to the monitor number; for example, VxMonitor 5
            // with label "" gives "5".
            VxMonitorName = string.IsNullOrEmpty(other.VxMonitorName) ? VxMonitor.ToString() : other.VxMonitorName;
        }

        public MonitorToCellModel(ASCIIEvents.MonitorToCell other)
        {
            if (other == null)
            {
                return;
            }

            ASCIIMonitor = other.ASCIIMonitor;
            VxMonitor = other.VxMonitor;
            VxCell = other.VxCell;
            // The label is always derived from the number here, so a name given earlier is
            // replaced; for example, VxMonitor 3 becomes "3".
            VxMonitorName = other.VxMonitor.ToString();
        }

        #region Public Properties

        public int ASCIIMonitor
        {
            get => _asciiMonitor;
            set => Set(ref _asciiMonitor, value);
        }

        public int VxCell
        {
            get => _vxCell;
            set => Set(ref _vxCell, value);
        }

        public int VxMonitor
        {
            get => _vxMonitor;
            set => Set(ref _vxMonitor, value);
        }

        public string VxMonitorName
        {
            get => _vxMonitorName;
            set => Set(ref _vxMonitorName, value);
        }

        #endregion

        #region Public Methods

        public ASCIIEvents.MonitorToCell GetVxMonitorToCell()
        {
            return new ASCIIEvents.MonitorToCell
            {
                ASCIIMonitor = ASCIIMonitor, VxMonitor = VxMonitor, VxCell = VxCell,
            };
        }

        #endregion
    }
}
