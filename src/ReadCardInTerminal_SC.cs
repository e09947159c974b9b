/*
 * Carries a card number read at a terminal and converts it to and from the byte block of its
 * unmanaged struct. GetByteListFromObject fits the number into 25 bytes, and SerializeExact
 * marshals the struct, freeing the unmanaged buffer in a finally block. GetObjectFromBytes uses
 * RawDeserialize and trims the padding into a new instance. Both constructors fix the message type
 * to ReadCard.
 */
namespace TCP_Messages.ServerToClientMessages
{
    public class ReadCardInTerminal_SC
    {
        #region private
        /// <summary>
        /// Both constructors set this to ReadCard; only GetObjectFromBytes overwrites it, with the
        /// type held in the bytes.
        /// </summary>
        private MessagesTypes_SC _messageType;
        private string _number;

        #endregion
        #region get properties
        public string Number
        {
            get { return _number; }
        }

        #endregion
        #region constructors
        public ReadCardInTerminal_SC()
        {
            _messageType = MessagesTypes_SC.ReadCard;
        }

        public ReadCardInTerminal_SC(string number)
        {
            _messageType = MessagesTypes_SC.ReadCard;
            _number = number;
        }

        #endregion
        #region helper methods
        private UnmanagedReadCardInTerminal_SC RawDeserialize(byte[] rawdatas, System.Type unmanagedType)
        {
            // Copies SizeOf(unmanagedType) bytes from the start of rawdatas, so the array must be
            // at least that long.
            int rawsize = System.Runtime.InteropServices.Marshal.SizeOf(unmanagedType);
            System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(rawsize);
            try
            {
                System.Runtime.InteropServices.Marshal.Copy(rawdatas, 0, buffer, rawsize);
                UnmanagedReadCardInTerminal_SC retobj = (UnmanagedReadCardInTerminal_SC)System.Runtime.InteropServices.Marshal.PtrToStructure(buffer, unmanagedType);
                return retobj;
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            }
        }
        private byte[] SerializeExact(UnmanagedReadCardInTerminal_SC unmanagedObj)
        {
            try
            {
                System.Int32 rawsize = System.Runtime.InteropServices.Marshal.SizeOf(unmanagedObj);
                System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(rawsize);
                // The inner finally frees the buffer even when StructureToPtr or Copy throws. The
                // outer catch then turns the failure into a null result.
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
        /// A null string yields an empty array instead of size zero bytes. Otherwise the result is
        /// size bytes long, with the encoded string copied from index 0 and cut at size.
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
            UnmanagedReadCardInTerminal_SC unmanagedMessage = new UnmanagedReadCardInTerminal_SC();
            unmanagedMessage.messageType = (int)_messageType;
            // The number field is 25 bytes; for example, a 16-digit number encodes to 16 bytes
            // followed by 9 zeros.
            unmanagedMessage.number = getByteList(_number, 25);

            return SerializeExact(unmanagedMessage);
        }

        /// <summary>
        /// Returns a new instance built from message; this one is left unchanged.
        /// </summary>
        public ReadCardInTerminal_SC GetObjectFromBytes(byte[] message)
        {
            ReadCardInTerminal_SC msgTmp = new ReadCardInTerminal_SC();

            UnmanagedReadCardInTerminal_SC unmanaged = new UnmanagedReadCardInTerminal_SC();
            unmanaged = RawDeserialize(message, unmanaged.GetType());

            msgTmp._messageType = (MessagesTypes_SC)unmanaged.messageType;
            // Trim('\0') drops the zero padding, so the 16-digit example comes back as the same 16
            // characters.
            msgTmp._number = System.Text.Encoding.Default.GetString(unmanaged.number).Trim('\0');

            return msgTmp;
        }
        #endregion
    }
}
