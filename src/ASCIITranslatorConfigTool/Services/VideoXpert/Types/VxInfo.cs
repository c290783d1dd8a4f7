namespace ASCIITranslatorConfigTool.Services.VideoXpert.Types
{
    public class VxInfo
    {
        /// <summary>
        ///     Hostname or IP Address of the VX Server
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        ///     Port on which to reach the VX Server
        /// </summary>
        public ushort Port { get; set; }

        /// <summary>
        ///     Username with which to login to VX
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        ///     Password for the specified Username to login to VX
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        ///     Authorization Token linked to a User which is used to login to VX
        /// </summary>
        public string AuthToken { get; set; }

        /// <summary>
        ///     <see langword="true" />
        ///     to connect to VX over HTTPS,
        ///     <see langword="false" />
        ///     to connect to VX over HTTP
        /// </summary>
        public bool UseSsl { get; set; }

        /// <summary>
        ///     <see langword="true" />
        ///     when the connection info is valid, otherwise
        ///     <see langword="false" />
        /// </summary>
        public bool IsValid
        {
            // Host must not be NULL or empty and the Port must not be 0, these conditions
            // are required to be true in all cases.
            get
            {
                var valid = !string.IsNullOrEmpty(Host);
                valid = valid && Port != 0;

                // If either the username and password are set, or the AuthToken set, we
                // have potentially valid connection information.

                // Username and Password must both be non-NULL and non-empty
                var upValid = valid && !string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password);
                // AuthToken can just be non-NULL and non-empty
                var authTokenValid = valid && !string.IsNullOrEmpty(AuthToken);
                // We are valid if we have a username/password or an AuthToken
                valid = upValid | authTokenValid;
                return valid;
            }
        }
    }
}
