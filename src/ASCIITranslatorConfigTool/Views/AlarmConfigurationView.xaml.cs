using System.Windows.Controls;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.ViewModels;

namespace ASCIITranslatorConfigTool.Views
{
    /// <summary>
    /// The view for configuring the alarms and their ON and OFF situations.
    /// </summary>
    public partial class AlarmConfigurationView
    {
        public AlarmConfigurationView()
        {
            DataContext = ViewModelLocator.Resolve<AlarmConfigurationViewModel>();

            InitializeComponent();
        }

        private void AlarmsOnSelectionChanged(object sender, SelectionChangedEventArgs e) =>
            ((AlarmConfigurationViewModel)DataContext).AlarmSelectionChangedCommand.Execute(e);
    }
}
