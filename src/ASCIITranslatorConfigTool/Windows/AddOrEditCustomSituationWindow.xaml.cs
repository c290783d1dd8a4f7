/*
 * A dialog window that a view model can give a result and close, through ICloseable.
 */
using Dranetia.Phoenix.Common.Interfaces;

namespace ASCIITranslatorConfigTool.Windows
{
    public partial class AddOrEditCustomSituationWindow : ICloseable
    {
        public AddOrEditCustomSituationWindow()
        {
            InitializeComponent();
        }
    }
}
