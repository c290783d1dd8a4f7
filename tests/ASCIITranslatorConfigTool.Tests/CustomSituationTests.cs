/*
 * Tests for custom situations. They cover the rules for a situation type, the "external/" prefix
 * added on save, and the way the notification choices (none, banner, banner with acknowledge,
 * acknowledge) become the stored flags, auto-acknowledge seconds and snooze list. They also cover
 * the reverse mapping when a stored situation is loaded. Every test starts with one existing
 * situation, "Used", so that a type clash can be tested.
 */
using System;
using System.Linq;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.ViewModels;
using Dranetia.Phoenix.Common.Model;
using Xunit;

namespace ASCIITranslatorConfigTool.Tests
{
    public class CustomSituationTests : IDisposable
    {
        private readonly TestServices _services = new TestServices();

        public CustomSituationTests()
        {
            // The existing type is stored in lower case with the prefix, yet "SITE/Used" below
            // still clashes with it. So the clash check ignores case and the prefix.
            _services.Settings.CustomSituationList.Add(new CustomSituationModel("Used", "external/site/used"));
        }

        public void Dispose() => _services.Dispose();

        [Fact]
        public void SituationTypeRules()
        {
            // Each type breaks one rule. For example, 65 characters go over the 64 allowed per
            // section, and "site/" has an empty second section.
            var errors = new[]
            {
                ("site/door/open", "The situation type may only contain one separator (/)."),
                ("door", "The situation type must contain a separator (/)."),
                ("site/front door", "The situation type may not contain spaces."),
                ("site/", "Invalid situation type format."),
                ("site/" + new string('d', 65), "Each situation type section is limited to 64 characters."),
                ("site/door$", "Disallowed characters included."),
                ("SITE/Used", "This situation type is already in use."),
                ("", "The situation type can not be empty.")
            };

            foreach (var (type, error) in errors)
            {
                // A fresh view model with the valid name "Door" means only the type error lands in
                // ErrorText.
                var viewModel = new AddOrEditCustomSituationWindowViewModel { SituationName = "Door", SituationType = type };
                viewModel.SaveCommand.Execute(new TestWindow());
                Assert.Equal(error, viewModel.ErrorText);
            }

            // Name errors go to NameErrorText, kept apart from the type errors in ErrorText.
            var named = new AddOrEditCustomSituationWindowViewModel { SituationName = "Door?", SituationType = "site/door" };
            named.SaveCommand.Execute(new TestWindow());
            Assert.Equal("Disallowed characters included.", named.NameErrorText);
        }

        [Fact]
        public void SavedTypesGetTheExternalPrefixOnce()
        {
            // A bare type gets "external/" added in front. A type that already starts with it is
            // not given a second one.
            Assert.Equal("external/site/door", Save(viewModel => viewModel.SituationType = "site/door").SituationType);
            Assert.Equal("external/door", Save(viewModel => viewModel.SituationType = "external/door").SituationType);
        }

        [Fact]
        public void EachNotificationKindSetsTheFieldsItSaves()
        {
            // With nothing chosen, AutoAcknowledge is -1 and the snooze list is empty.
            var none = Save(viewModel => viewModel.SituationType = "site/none");
            Assert.False(none.Notify);
            Assert.False(none.DisplayBanner);
            Assert.Equal(-1, none.AutoAcknowledge);
            Assert.Equal(string.Empty, none.SnoozeIntervals);

            var banner = Save(viewModel =>
            {
                viewModel.SituationType = "site/banner";
                viewModel.IsNoneSelected = false;
                viewModel.IsBannerSelected = true;
                viewModel.ShouldPlaySound = true;
                viewModel.ShouldNotHideCellAlerts = true;
                viewModel.SelectedTime = 2;
                viewModel.SelectedTimeUnit = TimeUnits.Minutes;
            });
            Assert.True(banner.Notify && banner.DisplayBanner && banner.Audible && banner.ExpandBanner);
            Assert.False(banner.AckNeeded);
            // The banner is set to 2 minutes, which is stored as 2 × 60 = 120 seconds.
            Assert.Equal(120, banner.AutoAcknowledge);

            var bannerAck = Save(viewModel =>
            {
                viewModel.SituationType = "site/banner_ack";
                viewModel.IsNoneSelected = false;
                viewModel.IsBannerAckSelected = true;
                viewModel.ShouldAllowSnooze = true;
                viewModel.SnoozeOptions[1].IsSelected = true;
                viewModel.SnoozeOptions[2].IsSelected = true;
                viewModel.ShouldAutoAck = false;
            });
            Assert.True(bannerAck.Notify && bannerAck.DisplayBanner && bannerAck.AckNeeded);
            // Ticking snooze options 1 and 2 stores "300,900" in seconds. Because ShouldAutoAck is
            // off, the stored AutoAcknowledge is -1.
            Assert.Equal("300,900", bannerAck.SnoozeIntervals);
            Assert.Equal(-1, bannerAck.AutoAcknowledge);

            var ack = Save(viewModel =>
            {
                viewModel.SituationType = "site/ack";
                viewModel.IsNoneSelected = false;
                viewModel.IsAckSelected = true;
                viewModel.ShouldAutoAck = true;
                viewModel.SelectedTime = 1;
                viewModel.SelectedTimeUnit = TimeUnits.Hours;
            });
            Assert.True(ack.Notify && ack.AckNeeded);
            Assert.False(ack.DisplayBanner);
            // 1 hour is stored as 3600 seconds. Acknowledge alone stores no banner and no snooze
            // intervals.
            Assert.Equal(3600, ack.AutoAcknowledge);
            Assert.Equal(string.Empty, ack.SnoozeIntervals);
        }

        [Fact]
        public void LoadedSituationShowsItsNotificationSettings()
        {
            var situation = new CustomSituationModel(new ASCIIEvents.CustomSituation
            {
                SituationType = "external/site/door", Name = "Door", Notify = true, AckNeeded = true, DisplayBanner = true,
                SnoozeIntervals = "300,900", AutoAcknowledge = 7200
            });

            Assert.Equal(SituationType.External, situation.Type);
            // Notify, AckNeeded and DisplayBanner together load as the banner with acknowledge
            // choice.
            Assert.True(situation.IsBannerAckSelected);
            Assert.True(situation.ShouldAutoAck);
            // 7200 seconds loads as 2 with Hours as the unit.
            Assert.Equal(2, situation.SelectedTime);
            Assert.Equal(TimeUnits.Hours, situation.SelectedTimeUnit);
            Assert.Equal(new[] { false, true, true, false, false }, situation.SnoozeOptions.Select(option => option.IsSelected));

            // Notify alone loads as banner. Notify with AckNeeded but no banner loads as
            // acknowledge. A type without the "external/" prefix loads as Unknown.
            Assert.True(new CustomSituationModel(new ASCIIEvents.CustomSituation { Notify = true }).IsBannerSelected);
            Assert.True(new CustomSituationModel(new ASCIIEvents.CustomSituation { Notify = true, AckNeeded = true }).IsAckSelected);
            Assert.Equal(SituationType.Unknown, new CustomSituationModel("Door", "camera/door").Type);

            var snoozing = new CustomSituationModel(new ASCIIEvents.CustomSituation { SnoozeIntervals = "60,300,900" });
            // The stored intervals are seconds, so 60, 300 and 900 convert to 1, 5 and 15 minutes.
            Assert.Equal(new uint[] { 1, 5, 15 }, snoozing.GetSnoozeIntervals().Select(interval => new TimeOptionModel(0, (uint)interval).TotalMinutes));
        }

        /// <summary>
        /// Builds a dialog named "Door", applies the edit, saves, requires the save to succeed, and
        /// returns the situation that was saved.
        /// </summary>
        private static CustomSituationModel Save(Action<AddOrEditCustomSituationWindowViewModel> edit)
        {
            var viewModel = new AddOrEditCustomSituationWindowViewModel { SituationName = "Door" };
            edit(viewModel);
            var window = new TestWindow();
            viewModel.SaveCommand.Execute(window);
            Assert.True(window.DialogResult);
            return viewModel.Situation;
        }
    }
}
