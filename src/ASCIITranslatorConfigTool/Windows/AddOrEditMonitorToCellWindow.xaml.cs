/*
 * A modal window; through ICloseable a view model sets its DialogResult and closes it.
 */
using Dranetia.Phoenix.Common.Interfaces;

namespace ASCIITranslatorConfigTool.Windows
{
    public partial class AddOrEditMonitorToCellWindow : ICloseable
    {
        public AddOrEditMonitorToCellWindow()
        {
            InitializeComponent();
        }
    }
}
