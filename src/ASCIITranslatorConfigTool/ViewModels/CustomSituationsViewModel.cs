/*
 * Backs a grid of custom situations: it tracks the grid's selection, opens modal dialogs to add,
 * duplicate, edit or delete situations, and saves each change through the settings service. A
 * selection change in the grid goes through CellsChangedCommand, which sets SelectedSituations
 * (refreshing the derived "HasDifferent…" flags) and then rebuilds the notification-detail lines
 * from SelectedSituation, which is bound separately. Device-list updates from the Vx service
 * refresh the source device names on the stored situations. The services come from the service
 * locator each time they are read.
 */
using ASCIITranslatorConfigTool.Converters;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Services.Settings;
using ASCIITranslatorConfigTool.Services.VideoXpert;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.Utils.Logging;
using ASCIITranslatorConfigTool.Windows;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ASCIITranslatorConfigTool.ViewModels
{
	internal class CustomSituationsViewModel : CommonViewModelBase
	{
		private bool _hasNotificationDetails;

		private bool _isEventSettingsPanelExpanded;

		private CustomSituationModel _selectedSituation;

		private IList<CustomSituationModel> _selectedSituations;

		private ObservableCollection<string> _notificationDetails = new ObservableCollection<string>();

		/// <summary>
		/// True when fewer than two situations are selected, null included, or when they don't all
		/// share one notification type; for example, two selected with the same Notification form
		/// one group and give false.
		/// </summary>
		public bool HasDifferentEventTypes => !HasMultipleSituations || SelectedSituations.GroupBy((CustomSituationModel sit) => sit.Notification).Count() != 1;

		public bool HasDifferentSeverity => !HasMultipleSituations || SelectedSituations.GroupBy((CustomSituationModel sit) => sit.Severity).Count() != 1;

		public bool HasDifferentStatus => !HasMultipleSituations || SelectedSituations.GroupBy((CustomSituationModel sit) => sit.Log).Count() != 1;

		/// <summary>
		/// A null selection counts as zero.
		/// </summary>
		public bool HasMultipleSituations => (SelectedSituations?.Count ?? 0) > 1;

		public bool HasNotificationDetails
		{
			get
			{
				return _hasNotificationDetails;
			}
			set
			{
				Set(ref _hasNotificationDetails, value, false, "HasNotificationDetails");
			}
		}

		public bool IsEventSettingsPanelExpanded
		{
			get
			{
				return _isEventSettingsPanelExpanded;
			}
			set
			{
				Set(ref _isEventSettingsPanelExpanded, value, false, "IsEventSettingsPanelExpanded");
			}
		}

		public ObservableCollection<string> NotificationDetails
		{
			get
			{
				return _notificationDetails;
			}
			set
			{
				Set(ref _notificationDetails, value, false, "NotificationDetails");
			}
		}

		public CustomSituationModel SelectedSituation
		{
			get
			{
				return _selectedSituation;
			}
			set
			{
				Set(ref _selectedSituation, value, false, "SelectedSituation");
			}
		}

		public IList<CustomSituationModel> SelectedSituations
		{
			get
			{
				return _selectedSituations;
			}
			set
			{
				// Set returns true only when the reference changes; the derived flags are computed
				// properties without setters, so their change notices are raised here.
				if (Set(ref _selectedSituations, value, false, "SelectedSituations"))
				{
					RaiseEventSettingsSelectedChanged();
				}
			}
		}

		/// <summary>
		/// Static, and resolved again from the service locator on every read.
		/// </summary>
		public static IModalDialogService DialogService => ServiceLocator.Current.GetInstance<IModalDialogService>();

		public static ISettingsService SettingsService => ServiceLocator.Current.GetInstance<ISettingsService>();

		public static IVxService VxService => ServiceLocator.Current.GetInstance<IVxService>();

		public static ICommonGlobalWindowManager WindowManager => ServiceLocator.Current.GetInstance<ICommonGlobalWindowManager>();

		public DelegateCommand AddSituationCommand { get; }

		public RelayCommand<DataGrid> CellsChangedCommand { get; }

		public RelayCommand DeleteSituationCommand { get; }

		public RelayCommand DuplicateSituationCommand { get; }

		public RelayCommand EditSituationCommand { get; }

		public CustomSituationsViewModel()
		{
			// The constructor subscribes so source device names follow the Vx device list; delete,
			// duplicate and edit also get can-execute predicates.
			VxService.DeviceListUpdated += VxServiceOnDeviceListUpdated;
			IsEventSettingsPanelExpanded = true;
			AddSituationCommand = new DelegateCommand(ExecuteAddSituationCommand);
			CellsChangedCommand = new RelayCommand<DataGrid>(ExecuteCellsChangedCommand);
			DeleteSituationCommand = new RelayCommand(ExecuteDeleteSituationCommand, CanExecuteDeleteSituationCommand);
			DuplicateSituationCommand = new RelayCommand(ExecuteDuplicateSituationCommand, CanExecuteDuplicateSituationCommand);
			EditSituationCommand = new RelayCommand(ExecuteEditSituationCommand, CanExecuteEditSituationCommand);
		}

		private bool CanExecuteDeleteSituationCommand()
		{
			// Delete is allowed with a focused row or with any non-empty multi-selection.
			return SelectedSituation != null || (SelectedSituations != null && SelectedSituations.Count > 0);
		}

		private bool CanExecuteDuplicateSituationCommand()
		{
			// Needs a focused row and at most one selected; SelectedSituations must also be
			// non-null, so before the first selection change this stays disabled even if
			// SelectedSituation is set.
			return SelectedSituation != null && SelectedSituations != null && SelectedSituations.Count <= 1;
		}

		private bool CanExecuteEditSituationCommand()
		{
			return SelectedSituation != null && SelectedSituations != null && SelectedSituations.Count <= 1;
		}

		private void ExecuteAddSituationCommand()
		{
			AddOrEditCustomSituationWindowViewModel addOrEditCustomSituationWindowViewModel = new AddOrEditCustomSituationWindowViewModel(null, false);
			// Only an explicit false is treated as cancel; a null dialog result counts as accepted
			// and adds a new model built from the dialog's Situation.
			bool? result = DialogService.ShowModalDialog<AddOrEditCustomSituationWindow>(addOrEditCustomSituationWindowViewModel, Application.Current.MainWindow, null);
			if (result != false)
			{
				CustomSituationModel customSituationModel = new CustomSituationModel(addOrEditCustomSituationWindowViewModel.Situation);
				SettingsService.CustomSituationList.Add(customSituationModel);
				SettingsService.SaveCustomSituations();
			}
		}

		private void ExecuteCellsChangedCommand(DataGrid e)
		{
			// Each selected row is cast to CustomSituationModel, so a row of another type would
			// throw; SelectedSituations is set before the details are rebuilt so the flags refresh
			// first.
			SelectedSituations = e.SelectedItems.Cast<CustomSituationModel>().ToList();
			UpdateNotificationDetails();
		}

		private void ExecuteDeleteSituationCommand()
		{
			try
			{
				if (SelectedSituations != null)
				{
					// With one or zero selected, the prompt names SelectedSituation, which must
					// then be non-null.
					string name = (SelectedSituations.Count > 1 ? "the selected situations" : "the situation \"" + SelectedSituation.Name + "\"");
					DeleteOptionSelectionWindowViewModel deleteOptionSelectionWindowViewModel = new DeleteOptionSelectionWindowViewModel(VxService.IsLoggedIn, false, name, "Custom Situation(s)");
					DialogService.ShowModalDialog<DeleteOptionSelectionWindow>(deleteOptionSelectionWindowViewModel, null, null);
					// Cancel changes nothing; Both also deletes the server situation with the same
					// SituationType; any other option removes only the local entry.
					if (deleteOptionSelectionWindowViewModel.Result != DeviceDeleteOptions.Cancel)
					{
						foreach (CustomSituationModel selectedSituation in SelectedSituations)
						{
							if (deleteOptionSelectionWindowViewModel.Result == DeviceDeleteOptions.Both)
							{
								CustomSituationModel customSituationModel = VxService.AllSituations.FirstOrDefault((CustomSituationModel sit) => sit.SituationType == selectedSituation.SituationType);
								if (customSituationModel != null)
								{
									VxService.DeleteSituation(customSituationModel);
								}
							}
							// When SelectedSituations comes from ExecuteCellsChangedCommand, it is
							// a separate list built by ToList, so removing from the settings list
							// does not disturb this loop.
							SettingsService.CustomSituationList.Remove(selectedSituation);
						}
						SettingsService.SaveCustomSituations();
					}
				}
			}
			catch (Exception exception)
			{
				Log.Exception(exception, "Failed to delete custom situation(s)");
				ErrorDialogViewModel errorDialogViewModel = new ErrorDialogViewModel(PhoenixStrings.FailedDialogTitle, "Failed to delete custom situation(s):", exception.Message, 300);
				WindowManager.ShowErrorDialog(errorDialogViewModel);
			}
		}

		private void ExecuteDuplicateSituationCommand()
		{
			// The true flag opens the dialog in duplicate mode; the result is added as a new
			// model, leaving the original untouched.
			AddOrEditCustomSituationWindowViewModel addOrEditCustomSituationWindowViewModel = new AddOrEditCustomSituationWindowViewModel(SelectedSituation, true);
			bool? result = DialogService.ShowModalDialog<AddOrEditCustomSituationWindow>(addOrEditCustomSituationWindowViewModel, Application.Current.MainWindow, null);
			if (result != false)
			{
				CustomSituationModel customSituationModel = new CustomSituationModel(addOrEditCustomSituationWindowViewModel.Situation);
				SettingsService.CustomSituationList.Add(customSituationModel);
				SettingsService.SaveCustomSituations();
			}
		}

		private void ExecuteEditSituationCommand()
		{
			AddOrEditCustomSituationWindowViewModel addOrEditCustomSituationWindowViewModel = new AddOrEditCustomSituationWindowViewModel(SelectedSituation, false);
			bool? result = DialogService.ShowModalDialog<AddOrEditCustomSituationWindow>(addOrEditCustomSituationWindowViewModel, Application.Current.MainWindow, null);
			if (result != false)
			{
				// The edit is applied in place, so the reference does not change; the grid's
				// default view is refreshed and SelectedSituation is re-announced so bindings read
				// the new values.
				SelectedSituation.UpdateSituationDetails(addOrEditCustomSituationWindowViewModel.Situation);
				SettingsService.SaveCustomSituations();
				UpdateNotificationDetails();
				CollectionViewSource.GetDefaultView(SettingsService.CustomSituationList).Refresh();
				NotifyPropertyChanged("SelectedSituation");
			}
		}

		private void RaiseEventSettingsSelectedChanged()
		{
			NotifyPropertyChanged("HasMultipleSituations");
			NotifyPropertyChanged("HasDifferentEventTypes");
			NotifyPropertyChanged("HasDifferentStatus");
			NotifyPropertyChanged("HasDifferentSeverity");
		}

		private void UpdateNotificationDetails()
		{
			// Clearing and resetting the flag first means a null or non-notifying selection shows
			// no details.
			NotificationDetails.Clear();
			HasNotificationDetails = false;
			if (SelectedSituation == null || !SelectedSituation.Notify)
			{
				return;
			}
			HasNotificationDetails = true;
			if (SelectedSituation.ExpandBanner)
			{
				NotificationDetails.Add(PhoenixStrings.ExpandBannerLabel);
			}
			if (SelectedSituation.Audible)
			{
				NotificationDetails.Add("Play sound with banner");
			}
			// Snooze options are listed only for banners requiring acknowledgement that have at
			// least one interval; each interval becomes a TimeOptionModel and its TotalMinutes, so
			// three intervals give three minute values joined with ", ".
			if ((SelectedSituation.GetSnoozeIntervals()?.Count ?? 0) > 0 && SelectedSituation.Notification == NotificationType.BannerRequiringAcknowledgement)
			{
				IEnumerable<uint> snoozeMinutes = SelectedSituation.GetSnoozeIntervals().Select((int interval) => new TimeOptionModel(0, (uint)interval)).Select((TimeOptionModel t) => t.TotalMinutes);
				string snoozeOptions = string.Join(", ", snoozeMinutes);
				NotificationDetails.Add(PhoenixStrings.SnoozeOptionsLabel + " " + snoozeOptions);
			}
			// A negative AutoAcknowledge adds no line; zero or more is shown through
			// TimeOptionModel's FriendlyName.
			if (SelectedSituation.AutoAcknowledge >= 0)
			{
				TimeOptionModel timeOptionModel = new TimeOptionModel(0, (uint)SelectedSituation.AutoAcknowledge);
				NotificationDetails.Add(PhoenixStrings.AutoAckBannerAfterLabel + " " + timeOptionModel.FriendlyName);
			}
		}

		private void VxServiceOnDeviceListUpdated(object sender, EventArgs args)
		{
			IList<VxSdkNet.Device> allDevices = VxService.AllDevices;
			foreach (CustomSituationModel current in SettingsService.CustomSituationList)
			{
				// This marker id gets a fixed placeholder name instead of a device lookup.
				if (current.SourceDeviceId == "USE_INTEGRATION_ID")
				{
					current.SourceDeviceName = "[Integration ID]";
				}
				else
				{
					VxSdkNet.Device device = allDevices.FirstOrDefault((VxSdkNet.Device dev) => dev.Id == current.SourceDeviceId);
					// Ids with no matching device keep whatever name they already had.
					if (device != null)
					{
						current.SourceDeviceName = device.Name;
					}
				}
			}
		}
	}
}
