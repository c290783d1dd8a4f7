/*
 * A dialog window, closeable with a result by its view model through ICloseable.
 */
using Dranetia.Phoenix.Common.Interfaces;

namespace ASCIITranslatorConfigTool.Windows
{
    public partial class AddOrEditPropertyWindow : ICloseable
    {
        public AddOrEditPropertyWindow()
        {
            InitializeComponent();
        }
    }
}
