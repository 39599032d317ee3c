namespace SharpKom.Server
{
    /// <summary>Where to connect and whom to log in as.</summary>
    public class ConnectionInfo
    {
        public string serverName = "";
        public int portNo = 4894;
        public string password = "";
        public string userNameOrNumber = "";
        /// <summary>The person number, once known (InitUserNumber, or the login).</summary>
        public uint userNumber;
        public bool invisible;
        public bool CreateNewUser;

        /// <summary>Takes userNameOrNumber as a person number if it is one, else 0.</summary>
        public void InitUserNumber()
        {
            uint number;
            userNumber = uint.TryParse((userNameOrNumber ?? "").Trim(), out number) ? number : 0;
        }
    }
}
