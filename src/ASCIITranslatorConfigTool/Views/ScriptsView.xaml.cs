using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.ViewModels;

namespace ASCIITranslatorConfigTool.Views
{
    /// <summary>
    /// The view for custom command mapping
    /// </summary>
    public partial class ScriptsView
    {
        public ScriptsView()
        {
            DataContext = ViewModelLocator.Resolve<ScriptsViewModel>();

            InitializeComponent();
        }
    }
}
