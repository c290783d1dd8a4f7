/*
 * Holds a command's parameter description (Type and Position as strings, Min and Max as ints) in
 * observable properties for editing. It is loaded from ASCIIEvents.Parameter and converted back by
 * GetVxParameter.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class ParameterModel : SeObservableObject
    {
        private int _max;
        private int _min;
        private string _position;
        private string _type;

        /// <summary>
        /// Starts with empty strings and a Min and Max of 0.
        /// </summary>
        public ParameterModel()
        {
            Type = string.Empty;
            Min = 0;
            Max = 0;
            Position = string.Empty;
        }

        /// <summary>
        /// Copies the serialized values as they are, without any range check between Min and Max;
        /// the parameter argument must not be null.
        /// </summary>
        public ParameterModel(ASCIIEvents.Parameter parameter)
        {
            Type = parameter.Type;
            Min = parameter.Min;
            Max = parameter.Max;
            Position = parameter.Position;
        }

        #region Public Properties

        public int Max
        {
            get => _max;
            set => Set(ref _max, value);
        }

        public int Min
        {
            get => _min;
            set => Set(ref _min, value);
        }

        public string Position
        {
            get => _position;
            set => Set(ref _position, value);
        }

        public string Type
        {
            get => _type;
            set => Set(ref _type, value);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Min and Max are always written, even when they are 0. Type and Position become null when
        /// they fail HasValue.
        /// </summary>
        public ASCIIEvents.Parameter GetVxParameter()
        {
            return new ASCIIEvents.Parameter
            {
                Type = Type.HasValue() ? Type : null,
                Min = Min,
                Max = Max,
                Position = Position.HasValue() ? Position : null,
            };
        }
        #endregion
    }
}
