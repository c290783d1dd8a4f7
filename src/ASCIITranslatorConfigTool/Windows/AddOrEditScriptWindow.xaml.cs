/*
 * Code-behind of the closeable script window that forwards selection and mouse events to commands
 * on its view model; the cast throws if DataContext is another type. Two handlers filter before
 * forwarding.
 */
using System.Windows.Controls;
using System.Windows.Input;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.ViewModels;
using Dranetia.Phoenix.Common.Interfaces;

namespace ASCIITranslatorConfigTool.Windows
{
    public partial class AddOrEditScriptWindow : ICloseable
    {
        public AddOrEditScriptWindow()
        {
            InitializeComponent();
        }

        private AddOrEditScriptWindowViewModel ViewModel => (AddOrEditScriptWindowViewModel)DataContext;

        private void ActionsOnSelectionChanged(object sender, SelectionChangedEventArgs e) =>
            ViewModel.SelectedActionChangedCommand.Execute(e);

        private void ActionsOnPreviewMouseDown(object sender, MouseButtonEventArgs e) =>
            ViewModel.PreviewMouseDownCommand.Execute(e);

        private void ActionTypeOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Fires only when changing away from ActionNames.None with an action selected, not
            // when switching between two other types.
            if (e.RemovedItems.Count > 0 && ActionNames.None.Equals(e.RemovedItems[0]) && ViewModel.SelectedAction != null)
                ViewModel.ActionSelectedCommand.Execute(e);
        }

        private void CameraOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A camera change goes to the preset command for GoToPreset, the pattern command for
            // RunPattern, and is dropped otherwise or with no action selected.
            if (ViewModel.SelectedAction?.Name == ActionNames.GoToPreset)
                ViewModel.SelectedPresetCameraChangedCommand.Execute(e);
            else if (ViewModel.SelectedAction?.Name == ActionNames.RunPattern)
                ViewModel.SelectedPatternCameraChangedCommand.Execute(e);
        }
    }
}
