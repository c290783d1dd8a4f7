using Dranetia.Phoenix.Common.Interfaces;

namespace ASCIITranslatorConfigTool.Windows
{
    public partial class AddOrEditCommandWindow : ICloseable
    {
        public AddOrEditCommandWindow()
        {
            InitializeComponent();
        }
    }
}
