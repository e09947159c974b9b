namespace DeviceConnections
{
    /// <summary>
    /// Only the terminal types that UsersOnTerminal_SC chooses its template encoding by.
    /// </summary>
    public class DeviceConnection
    {
        /// <summary>
        /// The first thirteen take raw template bytes; Other stands for every terminal that takes
        /// templates as text.
        /// </summary>
        public enum DevicesType
        {
            BXTFace,
            BXTFing,
            BXTIris,
            BXTNano,
            BXTVein,
            TA700,
            TBG3SERIES,
            TBO2SERIES,
            TBXSERIES,
            TTR300,
            TTX300,
            TTX400,
            TTX500,
            Other
        }
    }
}
