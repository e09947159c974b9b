/*
 * Converts a notice that an admin was deleted from a terminal between an object and the raw bytes
 * sent over the wire. The object holds a device identifier and two flags. GetByteListFromObject
 * copies the fields into the unmanaged struct, padding the identifier to 40 bytes, and
 * SerializeExact marshals that struct into a byte array. GetObjectFromBytes runs the reverse path
 * through RawDeserialize and builds a fresh instance. Both directions encode the identifier with
 * Encoding.Default, so sender and receiver must share the same default encoding.
 */
namespace TCP_Messages.ServerToClientMessages
{
    public class AdminDeletedFromTerminal_SC
    {
        #region private
        /// <summary>
        /// Both constructors set this, so even an instance made with the parameterless constructor
        /// serializes with the AdminDeletedFromTerminal type. GetObjectFromBytes replaces it with
        /// whatever integer the bytes carry.
        /// </summary>
        private MessagesTypes_SC _messageType;
        private string _deviceID;
        private bool _isSavedOK;
        private bool _isCommandComplete;

        #endregion

        #region get properties
        public string deviceID
        {
            get { return _deviceID; }
        }

        public bool isSavedOK
        {
            get { return _isSavedOK; }
        }

        public bool isCommandComplete
        {
            get { return _isCommandComplete; }
        }
        #endregion

        #region constructors
        public AdminDeletedFromTerminal_SC()
        {
            _messageType = MessagesTypes_SC.AdminDeletedFromTerminal;
        }

        public AdminDeletedFromTerminal_SC(string deviceID, bool isSavedOK, bool isCommandComplete)
        {
            _messageType = MessagesTypes_SC.AdminDeletedFromTerminal;
            _deviceID = deviceID;
            _isSavedOK = isSavedOK;
            _isCommandComplete = isCommandComplete;
        }
        #endregion

        #region helper methods
        private UnmanagedAdminDeletedFromTerminal_SC RawDeserialize(byte[] rawdatas, System.Type unmanagedType)
        {
            // The struct's marshalled size, not rawdatas.Length, decides how much is read.
            // rawdatas must hold at least that many bytes, and any bytes beyond it are ignored.
            int rawsize = System.Runtime.InteropServices.Marshal.SizeOf(unmanagedType);
            System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(rawsize);
            try
            {
                System.Runtime.InteropServices.Marshal.Copy(rawdatas, 0, buffer, rawsize);
                UnmanagedAdminDeletedFromTerminal_SC retobj = (UnmanagedAdminDeletedFromTerminal_SC)System.Runtime.InteropServices.Marshal.PtrToStructure(buffer, unmanagedType);
                return retobj;
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            }
        }
        private byte[] SerializeExact(UnmanagedAdminDeletedFromTerminal_SC unmanagedObj)
        {
            try
            {
                // Any exception while marshalling is caught and becomes a null return, so callers
                // of GetByteListFromObject must be ready for null.
                System.Int32 rawsize = System.Runtime.InteropServices.Marshal.SizeOf(unmanagedObj);
                System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(rawsize);
                System.Runtime.InteropServices.Marshal.StructureToPtr(unmanagedObj, buffer, false);
                byte[] rawdatas = new byte[rawsize];
                System.Runtime.InteropServices.Marshal.Copy(buffer, rawdatas, 0, rawsize);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
                return rawdatas;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        #endregion

        #region methods

        public byte[] GetByteListFromObject()
        {
            UnmanagedAdminDeletedFromTerminal_SC unmanagedMessage = new UnmanagedAdminDeletedFromTerminal_SC();
            unmanagedMessage.messageType = (int)_messageType;
            // The identifier is padded with zeros or cut to 40 bytes. For example, a 3-byte
            // identifier fills bytes 0-2 and leaves 37 zero bytes.
            unmanagedMessage.deviceID = getByteList(_deviceID, 40);
            unmanagedMessage.isSavedOK = _isSavedOK;
            unmanagedMessage.isCommandComplete = _isCommandComplete;

            return SerializeExact(unmanagedMessage);
        }

        /// <summary>
        /// Returns exactly size bytes. The encoded string is copied from index 0 and the loop stops
        /// once the index reaches size, so longer encodings are truncated and shorter ones keep
        /// trailing zeros. The string must not be null, because Encoding.GetBytes does not accept
        /// null.
        /// </summary>
        private byte[] getByteList(string dataToByte, int size)
        {
            byte[] dataByte = new byte[size];
            byte[] dataStr = System.Text.Encoding.Default.GetBytes(dataToByte);

            for (int i = 0; i < dataStr.Length; i++)
            {
                if (!(i < dataByte.Length))
                    return dataByte;
                dataByte[i] = dataStr[i];
            }

            return dataByte;
        }

        /// <summary>
        /// Does not change this instance; it returns a new object built from message, so it can be
        /// called on any instance.
        /// </summary>
        public AdminDeletedFromTerminal_SC GetObjectFromBytes(byte[] message)
        {
            AdminDeletedFromTerminal_SC msgTmp = new AdminDeletedFromTerminal_SC();

            UnmanagedAdminDeletedFromTerminal_SC unmanaged = new UnmanagedAdminDeletedFromTerminal_SC();
            unmanaged = RawDeserialize(message, unmanaged.GetType());
            msgTmp._messageType = (MessagesTypes_SC)unmanaged.messageType;
            // Trim('\0') removes the zero padding added on the sending side, so a 40-byte field
            // holding "AB" and 38 zeros decodes to "AB".
            msgTmp._deviceID = System.Text.Encoding.Default.GetString(unmanaged.deviceID).Trim('\0');
            msgTmp._isSavedOK = unmanaged.isSavedOK;
            msgTmp._isCommandComplete = unmanaged.isCommandComplete;

            return msgTmp;
        }
        #endregion
    }
}
