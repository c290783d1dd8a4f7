/*
 * A dialog window whose view model closes it with a result via ICloseable.
 */
using Dranetia.Phoenix.Common.Interfaces;

namespace ASCIITranslatorConfigTool.Windows
{
    public partial class AddOrEditPresetMapWindow : ICloseable
    {
        public AddOrEditPresetMapWindow()
        {
            InitializeComponent();
        }
    }
}
