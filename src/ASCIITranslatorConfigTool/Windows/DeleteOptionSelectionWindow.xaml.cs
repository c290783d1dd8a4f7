/*
 * A dialog window that a view model can close with a dialog result through ICloseable.
 */
using Dranetia.Phoenix.Common.Interfaces;

namespace ASCIITranslatorConfigTool.Windows
{
    public partial class DeleteOptionSelectionWindow : ICloseable
    {
        public DeleteOptionSelectionWindow()
        {
            InitializeComponent();
        }
    }
}
