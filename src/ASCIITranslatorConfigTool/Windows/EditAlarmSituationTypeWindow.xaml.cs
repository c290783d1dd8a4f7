/*
 * Dialog window that a view model can give a result and close via ICloseable.
 */
using Dranetia.Phoenix.Common.Interfaces;

namespace ASCIITranslatorConfigTool.Windows
{
    public partial class EditAlarmSituationTypeWindow : ICloseable
    {
        public EditAlarmSituationTypeWindow()
        {
            InitializeComponent();
        }
    }
}
