using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.ViewModels;

namespace ASCIITranslatorConfigTool.Views
{
    /// <summary>
    /// The view for managing the ASCII mappings.
    /// </summary>
    public partial class AsciiMappingView
    {
        public AsciiMappingView()
        {
            DataContext = ViewModelLocator.Resolve<AsciiMappingViewModel>();

            InitializeComponent();
        }
    }
}
