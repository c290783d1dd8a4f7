/*
 * Tests for the ASCII command view model. They cover the built-in default command set and the list
 * of example ASCII strings it offers for the selected command. That list is rebuilt each time
 * CommandSelectionChangedCommand runs, and it depends on the command's value, delimiter and
 * parameter position and range, as well as on the service version in the settings.
 */
using System;
using System.Linq;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.ViewModels;
using Dranetia.Phoenix.Common.Extensions;
using Xunit;

namespace ASCIITranslatorConfigTool.Tests
{
    public class AsciiCommandTests : IDisposable
    {
        private readonly TestServices _services = new TestServices();

        public void Dispose() => _services.Dispose();

        [Fact]
        public void DefaultCommandsLoadAndTheFirstIsShownWithItsAsciiString()
        {
            var viewModel = new AsciiCommandConfigurationViewModel();
            var defaults = viewModel.GetDefaultCommands();

            // GetDefaultCommands gives exactly one command for each CommandNames value.
            Assert.Equal(Enum.GetValues(typeof(CommandNames)).Length, defaults.Count);
            var play = defaults.Single(command => command.Name == CommandNames.Play);
            Assert.Equal(">", play.Value);
            Assert.Null(play.Parameter);
            var seek = defaults.Single(command => command.Name == CommandNames.Seek).Parameter;
            Assert.Equal("datetime", seek.Type);
            Assert.Equal("after", seek.Position);

            // LoadedCommand reads the commands from the settings, so the defaults have to be
            // stored there first.
            _services.Settings.ASCIICommandConfig.Commands.AddRange(defaults);
            viewModel.LoadedCommand.Execute(null);

            // After loading, the selected command is KeepAlive, and its only offered string is
            // "va".
            Assert.Equal(CommandNames.KeepAlive, viewModel.SelectedCommand.Name);
            Assert.Equal("va", viewModel.PotentialAsciiItems.Single().Key);
        }

        [Fact]
        public void PotentialStringsFollowParameterPositionAndRange()
        {
            var viewModel = new AsciiCommandConfigurationViewModel();
            var defaults = viewModel.GetDefaultCommands();

            // Sets the selected command, runs the selection-changed command so the list is
            // rebuilt, and returns the offered strings.
            string[] Keys(CommandModel command)
            {
                viewModel.SelectedCommand = command;
                viewModel.CommandSelectionChangedCommand.Execute(null);
                return viewModel.PotentialAsciiItems.Select(item => item.Key).ToArray();
            }

            var cells = Keys(defaults.Single(command => command.Name == CommandNames.SelectCell));
            // A small range offers one string per number: 16 entries, from "1Cm" to "16Cm".
            Assert.Equal(16, cells.Length);
            Assert.Equal("1Cm", cells[0]);
            Assert.Equal("16Cm", cells[15]);

            // SelectMonitor's wide range is offered as one "from to" string instead of one string
            // per number.
            Assert.Equal(new[] { "1Ma to 9999Ma" }, Keys(defaults.Single(command => command.Name == CommandNames.SelectMonitor)));

            var wideRange = new CommandModel
            {
                Name = CommandNames.CameraMode2x2, Value = "u", Delimiter = "a",
                Parameter = new ParameterModel { Type = "int", Min = 1, Max = 40, Position = "after" }
            };
            // A range of 1 to 40 is cut to 20 entries instead of being collapsed. The last entry
            // is "u" + 20 + "a" = "u20a".
            var wide = Keys(wideRange);
            Assert.Equal(20, wide.Length);
            Assert.Equal("u20a", wide[19]);

            var layouts = Keys(defaults.Single(command => command.Name == CommandNames.SetCameraLayout));
            // SetCameraLayout offers one string for each CellLayouts value.
            Assert.Equal(Enum.GetValues(typeof(CellLayouts)).Length, layouts.Length);
            Assert.Equal("1scla", layouts[0]);
        }

        [Fact]
        public void SeekOffersSecondsBeforeLiveFromServiceVersion31()
        {
            var viewModel = new AsciiCommandConfigurationViewModel();
            viewModel.SelectedCommand = viewModel.GetDefaultCommands().Single(command => command.Name == CommandNames.Seek);

            // The same view model is reused with another version, so the version is read again on
            // every rebuild. Below 3.1 Seek offers one string, which starts with "Z20".
            _services.Settings.ServiceVersion = "3.0.9.0";
            viewModel.CommandSelectionChangedCommand.Execute(null);
            Assert.StartsWith("Z20", viewModel.PotentialAsciiItems.Single().Key);

            _services.Settings.ServiceVersion = "3.1.0.0";
            viewModel.CommandSelectionChangedCommand.Execute(null);
            Assert.Equal(2, viewModel.PotentialAsciiItems.Count);
            Assert.Equal("Z1a to Z9999a", viewModel.PotentialAsciiItems[0].Key);
        }
    }
}
