using Dranetia.Phoenix.Common.Interfaces;

namespace ASCIITranslatorConfigTool.Windows
{
    public partial class AddOrEditScriptWindow : ICloseable
    {
        public AddOrEditScriptWindow()
        {
            InitializeComponent();
        }
    }
}
