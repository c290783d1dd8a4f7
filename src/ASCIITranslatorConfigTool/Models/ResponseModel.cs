/*
 * Holds the acknowledgement and negative-acknowledgement strings in observable properties for
 * editing. It is loaded from ASCIIEvents.Response and converted back by GetVxResponse.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class ResponseModel : SeObservableObject
    {
        private string _ack;
        private string _nack;

        public ResponseModel()
        {
            Ack = string.Empty;
            Nack = string.Empty;
        }

        /// <summary>
        /// Copies Ack and Nack as they are, so they may be null; the response argument must not be
        /// null.
        /// </summary>
        public ResponseModel(ASCIIEvents.Response response)
        {
            Ack = response.Ack;
            Nack = response.Nack;
        }

        #region Public Properties

        public string Ack
        {
            get => _ack;
            set => Set(ref _ack, value);
        }

        public string Nack
        {
            get => _nack;
            set => Set(ref _nack, value);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Either string is exported as null when it fails HasValue.
        /// </summary>
        public ASCIIEvents.Response GetVxResponse()
        {
            return new ASCIIEvents.Response
            {
                Ack = Ack.HasValue() ? Ack : null,
                Nack = Nack.HasValue() ? Nack : null,
            };
        }
        #endregion
    }
}
