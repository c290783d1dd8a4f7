/*
 * A dialog window that its view model can close with a result through ICloseable.
 */
using Dranetia.Phoenix.Common.Interfaces;

namespace ASCIITranslatorConfigTool.Windows
{
    public partial class AddOrEditAlarmWindow : ICloseable
    {
        public AddOrEditAlarmWindow()
        {
            InitializeComponent();
        }
    }
}
