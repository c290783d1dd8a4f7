/*
 * Wraps the list of ASCII-monitor-to-cell mappings as an observable collection of
 * MonitorToCellModel items. It is built from an ASCIIEvents.MonitorToCellMap, and
 * GetVxMonitorToCellMap turns it back into one, rebuilding the array in the collection's current
 * order.
 */
using System.Collections.ObjectModel;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class MonitorToCellMapModel : SeObservableObject
    {
        private ObservableCollection<MonitorToCellModel> _monitorToCells = new ObservableCollection<MonitorToCellModel>();

        public MonitorToCellMapModel()
        {
        }

        public MonitorToCellMapModel(ASCIIEvents.MonitorToCellMap other)
        {
            // A null map or a null inner array leaves the collection empty instead of throwing.
            if (other?.monitorToCellMap == null)
            {
                return;
            }

            foreach (var p in other.monitorToCellMap)
            {
                MonitorToCells.Add(new MonitorToCellModel(p));
            }
        }

        #region Public Properties

        public ObservableCollection<MonitorToCellModel> MonitorToCells
        {
            get => _monitorToCells;
            set => Set(ref _monitorToCells, value);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The array is sized from MonitorToCells.Count and filled by index, so for example two
        /// entries give a two-element array in the same order.
        /// </summary>
        public ASCIIEvents.MonitorToCellMap GetVxMonitorToCellMap()
        {
            var monitorToCellMap = new ASCIIEvents.MonitorToCellMap
            {
                monitorToCellMap = new ASCIIEvents.MonitorToCell[MonitorToCells.Count],
            };

            for (var i = 0; i < MonitorToCells.Count; i++)
            {
                monitorToCellMap.monitorToCellMap[i] = MonitorToCells[i].GetVxMonitorToCell();
            }

            return monitorToCellMap;
        }
        #endregion
    }
}
