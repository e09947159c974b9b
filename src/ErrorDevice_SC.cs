/*
 * Turns a device error report, made of a device identifier and an error text, into a fixed-size
 * byte block and back. GetByteListFromObject pads the identifier to 40 bytes and the text to 100
 * bytes, fills the unmanaged struct and lets SerializeExact marshal it. GetObjectFromBytes uses
 * RawDeserialize and strips the padding to rebuild a new instance.
 */
using System;
using System.Text;
using System.ComponentModel;

namespace TCP_Messages.ServerToClientMessages
{
    public class ErrorDevice_SC : System.ComponentModel.Component
    {
        /// <summary>
        /// The parameterless constructor leaves this at the enum's default. It is set to
        /// ErrorDevice only by the two-argument constructor, or read from the bytes.
        /// </summary>
        private MessagesTypes_SC _messageType;
        private string _deviceID;
        private string _error;
        public ErrorDevice_SC()
		{
		}

        public ErrorDevice_SC(string deviceID, string error)
        {
            _messageType = MessagesTypes_SC.ErrorDevice;
            _deviceID = deviceID;
            _error = error;
        }

        #region helper methods
        private UnmanagedErrorDevice RawDeserialize(byte[] rawdatas, System.Type unmanagedType)
        {
            // The message must hold at least SizeOf(unmanagedType) bytes; only that many are
            // copied, starting at index 0.
            int rawsize = System.Runtime.InteropServices.Marshal.SizeOf(unmanagedType);
            IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(rawsize);
            try
            {
                System.Runtime.InteropServices.Marshal.Copy(rawdatas, 0, buffer, rawsize);
                UnmanagedErrorDevice retobj = (UnmanagedErrorDevice)System.Runtime.InteropServices.Marshal.PtrToStructure(buffer, unmanagedType);
                return retobj;
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            }
        }
        private byte[] SerializeExact(UnmanagedErrorDevice unmanagedObj)
        {
            try
            {
                // On any exception the method returns null rather than throwing.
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
            UnmanagedErrorDevice unmanagedMessage = new UnmanagedErrorDevice();
            unmanagedMessage.messageType = (int)_messageType;
            unmanagedMessage.deviceID = getByteList(_deviceID, 40);
            // The error text gets a 100-byte field, so a longer encoded message loses everything
            // past byte 100. For example, a 130-byte text arrives as its first 100 bytes.
            unmanagedMessage.error = getByteList(_error, 100);

            return SerializeExact(unmanagedMessage);
        }

        /// <summary>
        /// Builds and returns a new instance from message; this instance is not modified.
        /// </summary>
        public ErrorDevice_SC GetObjectFromBytes(byte[] message)
        {
            ErrorDevice_SC msgTmp = new ErrorDevice_SC();

            UnmanagedErrorDevice unmanaged = new UnmanagedErrorDevice();
            unmanaged = RawDeserialize(message, unmanaged.GetType());
            msgTmp._messageType = (MessagesTypes_SC)unmanaged.messageType;
            msgTmp._deviceID = System.Text.Encoding.Default.GetString(unmanaged.deviceID).Trim('\0');
            // Trim('\0') removes the zero fill; a text that was cut at 100 bytes stays cut.
            msgTmp._error = System.Text.Encoding.Default.GetString(unmanaged.error).Trim('\0');

            return msgTmp;
        }

        /// <summary>
        /// Returns exactly size bytes, copying the encoded string from the start and leaving the
        /// rest zero. A null string is not accepted by Encoding.GetBytes.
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
        #region get-set procedures
        public MessagesTypes_SC MessageType { get { return _messageType; } }
        public string deviceID { get { return _deviceID; } }
        public string Error { get { return _error; } }
        #endregion
    }
}
