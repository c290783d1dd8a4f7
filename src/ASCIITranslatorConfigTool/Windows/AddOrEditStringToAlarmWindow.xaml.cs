/*
 * Code-behind of the string-to-alarm window: it only builds its XAML and is closeable through
 * ICloseable.
 */
using Dranetia.Phoenix.Common.Interfaces;

namespace ASCIITranslatorConfigTool.Windows
{
    public partial class AddOrEditStringToAlarmWindow : ICloseable
    {
        public AddOrEditStringToAlarmWindow()
        {
            InitializeComponent();
        }
    }
}
