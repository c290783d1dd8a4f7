/*
 * A dialog window; its view model closes it with a result through ICloseable.
 */
using Dranetia.Phoenix.Common.Interfaces;

namespace ASCIITranslatorConfigTool.Windows
{
    public partial class SelectScriptWindow : ICloseable
    {
        public SelectScriptWindow()
        {
            InitializeComponent();
        }
    }
}
