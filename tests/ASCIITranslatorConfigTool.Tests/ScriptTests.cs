/*
 * Tests for script actions. They check that each action kind writes only its own fields to the
 * ASCIIEvents.Action form and reads them back to the same XML, that layouts and action names map
 * both ways, and that copying a script gives it separate action objects.
 */
using System;
using System.Linq;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Utils;
using Xunit;

namespace ASCIITranslatorConfigTool.Tests
{
    public class ScriptTests
    {
        [Theory]
        [InlineData(ActionNames.SetLayout, "Name,Monitor,Layout")]
        [InlineData(ActionNames.DisplayCamera, "Name,Monitor,Cell,Camera,PreviousSeconds")]
        [InlineData(ActionNames.DisconnectCamera, "Name,Monitor,Cell")]
        [InlineData(ActionNames.GoToPreset, "Name,Camera,Preset")]
        [InlineData(ActionNames.RunPattern, "Name,Camera,Pattern")]
        [InlineData(ActionNames.BookMark, "Name,Camera,Description")]
        public void EachActionKindWritesOnlyTheFieldsItUsesAndReadsThemBack(ActionNames name, string fields)
        {
            // Every field is filled, so any field a kind does not use but still writes would show
            // up in the non-null list.
            var action = new ActionModel
            {
                Name = name, Monitor = 1, Cell = 2, Camera = 3, Preset = "Door", Pattern = "Tour",
                Layout = CellLayouts.CellLayout3x3, PreviousSeconds = 30, Description = "Alarm"
            };

            var written = action.GetVxAction();
            var read = new ActionModel(written);

            // Lists the properties of the written action that are not null, in the order
            // reflection gives them.
            Assert.Equal(fields, string.Join(",", typeof(ASCIIEvents.Action).GetProperties()
                .Where(property => property.GetValue(written) != null).Select(property => property.Name)));
            // Reading the written action and writing it again must give the same XML, so nothing
            // is lost or changed on the round trip.
            Assert.Equal(TestServices.Xml(written), TestServices.Xml(read.GetVxAction()));
        }

        [Fact]
        public void LayoutsAndActionNamesMapBothWays()
        {
            var action = new ActionModel();

            foreach (CellLayouts layout in Enum.GetValues(typeof(CellLayouts)))
                Assert.Equal(layout, action.GetCellLayout(action.GetCellLayoutString(layout)));

            // None is left out of the name round trip.
            foreach (var name in Enum.GetValues(typeof(ActionNames)).Cast<ActionNames>().Where(name => name != ActionNames.None))
                Assert.Equal(name, action.GetActionName(action.GetActionNameString(name)));
        }

        [Fact]
        public void CopiedScriptHasActionsOfItsOwn()
        {
            var script = new ScriptModel { Name = "Lobby", Number = 1 };
            script.Actions.Add(new ActionModel { Name = ActionNames.GoToPreset, Camera = 3, Preset = "Door" });

            // The copy owns its actions. Changing its camera leaves the original at 3, while the
            // copy keeps the preset.
            var copy = new ScriptModel(script);
            copy.Actions[0].Camera = 4;

            Assert.Equal("Door", copy.Actions[0].Preset);
            Assert.Equal(3, script.Actions[0].Camera);
        }
    }
}
