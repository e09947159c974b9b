/*
 * Reports whether a device is connected and converts that report to and from the byte layout of
 * its unmanaged struct. GetByteListFromObject pads the device identifier to 40 bytes, adds the
 * type code and the connected flag, and passes the struct to SerializeExact. GetObjectFromBytes
 * goes through RawDeserialize to fill a new instance that the read-only properties expose.
 */
namespace TCP_Messages.ServerToClientMessages
{
    using System;
    using System.Text;
    using System.ComponentModel;

    public class StatusDevice_SC : System.ComponentModel.Component
    {
        #region private

        /// <summary>
        /// Only the two-argument constructor sets this to StatusDevice. Otherwise it holds the enum
        /// default until GetObjectFromBytes reads it from the bytes.
        /// </summary>
        private MessagesTypes_SC _messageType;
		private string _deviceID;
        private bool _connected;

        #endregion

        #region get-set procedure
        public MessagesTypes_SC MessageType { get { return _messageType; } }
        public string deviceID { get { return _deviceID; } }
        public bool Connected { get { return _connected; } }
        #endregion

        #region constructors
        public StatusDevice_SC()
		{
		}
		
        public StatusDevice_SC(string deviceID, bool connected)
        {
            _messageType = MessagesTypes_SC.StatusDevice;
            _deviceID = deviceID;
            _connected = connected;
        }
		#endregion
		
        #region helper methods
        /// <summary>
        /// Copies the first SizeOf(unmanagedType) bytes of rawdatas.
        /// </summary>
        private UnmanagedStatusDevice_SC RawDeserialize(byte[] rawdatas, System.Type unmanagedType)
        {
            int rawsize = System.Runtime.InteropServices.Marshal.SizeOf(unmanagedType);
            System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(rawsize);
            try
            {
                // rawdatas must hold at least rawsize bytes for this copy to succeed; bytes past
                // that are ignored.
                System.Runtime.InteropServices.Marshal.Copy(rawdatas, 0, buffer, rawsize);
                UnmanagedStatusDevice_SC retobj = (UnmanagedStatusDevice_SC)System.Runtime.InteropServices.Marshal.PtrToStructure(buffer, unmanagedType);
                return retobj;
            }
            finally
            {
                // Runs whether or not the copy or PtrToStructure throws, so the buffer is released
                // either way.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            }
        }

        private byte[] SerializeExact(UnmanagedStatusDevice_SC unmanagedObj)
        {
            try
            {
                // A failure anywhere in marshalling is caught and returned as null.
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
            UnmanagedStatusDevice_SC unmanagedMessage = new UnmanagedStatusDevice_SC();
            unmanagedMessage.messageType = (int)_messageType;
            // An identifier such as "Dev01" takes 5 bytes of the 40-byte field, and the remaining
            // 35 stay zero.
            unmanagedMessage.deviceID = getByteList(_deviceID,40);
            unmanagedMessage.connected = _connected;

            return SerializeExact(unmanagedMessage);
        }

        /// <summary>
        /// Allocates size zeroed bytes, then copies the encoded string from index 0. It returns
        /// early once the index reaches size, so longer strings are cut. A null string is rejected
        /// by Encoding.GetBytes.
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
        /// Returns a new object and leaves this one as it was.
        /// </summary>
        public StatusDevice_SC GetObjectFromBytes(byte[] message)
        {
            StatusDevice_SC msgTmp = new StatusDevice_SC();

            UnmanagedStatusDevice_SC unmanaged = new UnmanagedStatusDevice_SC();
            unmanaged = RawDeserialize(message, unmanaged.GetType());
            msgTmp._messageType = (MessagesTypes_SC)unmanaged.messageType;
            // Trim('\0') strips the zero padding, so the "Dev01" example decodes back to "Dev01".
            msgTmp._deviceID = System.Text.Encoding.Default.GetString(unmanaged.deviceID).Trim('\0');
            msgTmp._connected = unmanaged.connected;

            return msgTmp;
        }
        #endregion
    }
}
