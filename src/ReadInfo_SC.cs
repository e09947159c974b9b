/*
 * Carries a text block of system information or configuration and converts it to and from its
 * unmanaged byte layout. The constructor's type argument picks between the ReadSystemInfo and
 * ReadConfig message types. GetByteListFromObject fits the text into a fixed field and
 * SerializeExact marshals the struct. GetObjectFromBytes decodes with RawDeserialize into a new
 * instance that carries whichever type the bytes hold.
 */
namespace TCP_Messages.ServerToClientMessages
{
    public class ReadInfo_SC
    {
        #region private

        private MessagesTypes_SC _messageType;
        private string _info;

        #endregion

        #region get properties
        public string Info
        {
            get { return _info; }
        }

        #endregion

        #region constructors
        public ReadInfo_SC()
        {
            _messageType = MessagesTypes_SC.ReadSystemInfo;
        }

        /// <summary>
        /// Only type 1 selects ReadConfig; any other value, such as 0 or 2, keeps ReadSystemInfo.
        /// </summary>
        public ReadInfo_SC(string info, int type)
        {
            _messageType = MessagesTypes_SC.ReadSystemInfo;
            if (type == 1)
                _messageType = MessagesTypes_SC.ReadConfig;
            _info = info;
        }

        #endregion

         #region helper methods
        private UnmanagedReadInfo_SC RawDeserialize(byte[] rawdatas, System.Type unmanagedType)
        {
            // The struct's marshalled size decides how much is read, so message must hold at least
            // that many bytes, and any excess is ignored.
            int rawsize = System.Runtime.InteropServices.Marshal.SizeOf(unmanagedType);
            System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(rawsize);
            try
            {
                System.Runtime.InteropServices.Marshal.Copy(rawdatas, 0, buffer, rawsize);
                UnmanagedReadInfo_SC retobj = (UnmanagedReadInfo_SC)System.Runtime.InteropServices.Marshal.PtrToStructure(buffer, unmanagedType);
                return retobj;
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            }
        }
        private byte[] SerializeExact(UnmanagedReadInfo_SC unmanagedObj)
        {
            try
            {
                System.Int32 rawsize = System.Runtime.InteropServices.Marshal.SizeOf(unmanagedObj);
                System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(rawsize);
                // The nested finally releases the unmanaged buffer on both success and failure,
                // and the outer catch maps a failure to a null return.
                try
                {
                    System.Runtime.InteropServices.Marshal.StructureToPtr(unmanagedObj, buffer, false);
                    byte[] rawdatas = new byte[rawsize];
                    System.Runtime.InteropServices.Marshal.Copy(buffer, rawdatas, 0, rawsize);
                    return rawdatas;
                }
                finally
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
                }
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// With null input the result is an empty array. Otherwise it is size bytes, with the
        /// encoded text copied from the start, zero-filled after it and cut once the index reaches
        /// size. For example, "v1" with size 100 gives 2 bytes, then 98 zeros.
        /// </summary>
        private byte[] getByteList(string dataToByte, int size)
        {
            if (dataToByte == null)
                return new byte[0];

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
        #region methods
        public byte[] GetByteListFromObject()
        {
            UnmanagedReadInfo_SC unmanagedMessage = new UnmanagedReadInfo_SC();
            unmanagedMessage.messageType = (int)_messageType;
            // The info text is limited to 100 encoded bytes.
            unmanagedMessage.info = getByteList(_info, 100);

            return SerializeExact(unmanagedMessage);
        }

        /// <summary>
        /// Returns a new instance. Because the type is copied from the bytes, a ReadConfig message
        /// decodes as ReadConfig even though the parameterless constructor set ReadSystemInfo.
        /// </summary>
        public ReadInfo_SC GetObjectFromBytes(byte[] message)
        {
            ReadInfo_SC msgTmp = new ReadInfo_SC();

            UnmanagedReadInfo_SC unmanaged = new UnmanagedReadInfo_SC();
            unmanaged = RawDeserialize(message, unmanaged.GetType());

            msgTmp._messageType = (MessagesTypes_SC)unmanaged.messageType;
            // Trim('\0') removes the zero fill added by getByteList on the sending side.
            msgTmp._info = System.Text.Encoding.Default.GetString(unmanaged.info).Trim('\0');

            return msgTmp;
        }
        #endregion
    }
}
