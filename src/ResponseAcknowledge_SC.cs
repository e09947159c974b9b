/*
 * Converts an acknowledgement, holding a device identifier and a parameter string, to and from the
 * fixed byte block of its unmanaged struct. GetByteListFromObject pads the identifier to 40 bytes
 * and the parameter to 70, then SerializeExact marshals the struct. GetObjectFromBytes reads the
 * struct back through RawDeserialize and trims the padding into a new instance exposed by
 * read-only properties.
 */
namespace TCP_Messages.ServerToClientMessages
{
    using System;
    using System.Text;
    using System.ComponentModel;

    public class ResponseAcknowledge_SC : System.ComponentModel.Component
    {
        /// <summary>
        /// The parameterless constructor leaves this at the enum default. The two-argument
        /// constructor sets ResponseAcknowledge, and GetObjectFromBytes copies it from the bytes.
        /// </summary>
        private MessagesTypes_SC _messageType;
        private string _deviceID;
        private string _parameter;
        public ResponseAcknowledge_SC()
		{
		}

        public ResponseAcknowledge_SC(string deviceID, string parameter)
        {
            _messageType = MessagesTypes_SC.ResponseAcknowledge;
            _deviceID = deviceID;
            _parameter = parameter;
        }

        #region helper methods
        private UnmanagedResponseAcknowledge_SC RawDeserialize(byte[] rawdatas, System.Type unmanagedType)
        {
            // message must contain at least the struct's size in bytes; reading starts at index 0
            // and stops at that size.
            int rawsize = System.Runtime.InteropServices.Marshal.SizeOf(unmanagedType);
            IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(rawsize);
            try
            {
                System.Runtime.InteropServices.Marshal.Copy(rawdatas, 0, buffer, rawsize);
                UnmanagedResponseAcknowledge_SC retobj = (UnmanagedResponseAcknowledge_SC)System.Runtime.InteropServices.Marshal.PtrToStructure(buffer, unmanagedType);
                return retobj;
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            }
        }

        private byte[] SerializeExact(UnmanagedResponseAcknowledge_SC unmanagedObj)
        {
            try
            {
                // Any exception here makes the method return null instead of a byte array.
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
            UnmanagedResponseAcknowledge_SC unmanagedMessage = new UnmanagedResponseAcknowledge_SC();
            unmanagedMessage.messageType = (int)_messageType;
            unmanagedMessage.deviceID = getByteList(_deviceID, 40);
            // The parameter field is 70 bytes, so an encoded parameter of 75 bytes arrives with
            // only its first 70.
            unmanagedMessage.parameter= getByteList(_parameter, 70);

            return SerializeExact(unmanagedMessage);
        }

        /// <summary>
        /// Produces a new object; the instance it is called on is not changed.
        /// </summary>
        public ResponseAcknowledge_SC GetObjectFromBytes(byte[] message)
        {
            ResponseAcknowledge_SC msgTmp = new ResponseAcknowledge_SC();

            UnmanagedResponseAcknowledge_SC unmanaged = new UnmanagedResponseAcknowledge_SC();
            unmanaged = RawDeserialize(message, unmanaged.GetType());
            msgTmp._messageType = (MessagesTypes_SC)unmanaged.messageType;
            msgTmp._deviceID = System.Text.Encoding.Default.GetString(unmanaged.deviceID).Trim('\0');
            // Trim('\0') removes the zero padding from both string fields.
            msgTmp._parameter = System.Text.Encoding.Default.GetString(unmanaged.parameter).Trim('\0');
           
            return msgTmp;
        }

        /// <summary>
        /// Returns exactly size bytes. Encoded characters are copied from index 0 until the string
        /// or the array runs out, leaving zeros after them. The string must not be null, because
        /// Encoding.GetBytes rejects null.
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
        #endregion
        #region get-set procedure
        public MessagesTypes_SC MessageType { get { return _messageType; } }
        public string deviceID { get { return _deviceID; } }
        public string Parameter { get { return _parameter; } }
        #endregion
    }
}
