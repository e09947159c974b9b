using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace TCP_Messages.ServerToClientMessages {
    /// <summary>
    /// Reads only the leading message type of a packet so the receiver can choose which message
    /// class decodes it.
    /// </summary>
    public class MessageType_SC : System.ComponentModel.Component
    {
        #region Constructores
        public MessageType_SC()
        {
        }
        #endregion
        /// <summary>
        /// The packet must be at least the size of UnmanagedMessagesTypes_SC; only that prefix is
        /// read and the rest of the message is ignored.
        /// </summary>
        public MessagesTypes_SC GetMessageType(byte[] message)
        {
            MessagesTypes_SC returnMessage;
            UnmanagedMessagesTypes_SC unmanagedGenericMessage = new UnmanagedMessagesTypes_SC();
            unmanagedGenericMessage = RawDeserialize(message, unmanagedGenericMessage.GetType());

            // The enum value is returned without checking that it is defined; unknown numbers pass
            // through.
            returnMessage = unmanagedGenericMessage.messageType;

            return returnMessage;
        }

        /// <summary>
        /// Deserializa un array de bytes y lo transforma en el objeto de interop esperado
        /// </summary>
        /// <param name="rawdatas"></param>
        /// <param name="unmanagedType"></param>
        /// <returns>El objeto de interop que coincide con los datos del array de bytes o el tipo de objeto esperado</returns>
        private UnmanagedMessagesTypes_SC RawDeserialize(byte[] rawdatas, Type unmanagedType)
        {
            Int32 rawsize = Marshal.SizeOf(unmanagedType);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.Copy(rawdatas, 0, buffer, rawsize);
                UnmanagedMessagesTypes_SC retobj = (UnmanagedMessagesTypes_SC)Marshal.PtrToStructure(buffer, unmanagedType);
                return retobj;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }

}
