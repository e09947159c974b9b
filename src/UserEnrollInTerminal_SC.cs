/*
 * Wraps an enrollment template in a packet of type EnrolUser through
 * UnmanagedUserEnrollInTerminal_SC. GetByteListFromObject puts the stored template array into the
 * struct as it is and SerializeExact marshals it. GetObjectFromBytes reads a packet into a new
 * instance, taking the template from the decoded struct.
 */
using System;
using System.Runtime.InteropServices;

namespace TCP_Messages.ServerToClientMessages
{
    public class UserEnrollInTerminal_SC
    {
        #region Atributos Privados

        MessagesTypes_SC _messageType;

        /// <summary>
        /// Held by reference: the constructor stores the caller's array and Template returns that
        /// same array, so changes made through either reference show in this object and in later
        /// serialization.
        /// </summary>
        byte[] _template;

        public byte[] Template
        {
            get { return _template; }
        }


        #endregion

        #region Constructores

        public UserEnrollInTerminal_SC()
        {
            _messageType = MessagesTypes_SC.EnrolUser;
        }

        public UserEnrollInTerminal_SC(byte[] template)
        {
            _messageType = MessagesTypes_SC.EnrolUser;

            _template = template;
        }
        #endregion

        #region Metodos Privados

        private UnmanagedUserEnrollInTerminal_SC RawDeserialize(byte[] rawdatas, Type unmanagedType)
        {
            Int32 rawsize = Marshal.SizeOf(unmanagedType);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.Copy(rawdatas, 0, buffer, rawsize);
                UnmanagedUserEnrollInTerminal_SC retobj = (UnmanagedUserEnrollInTerminal_SC)Marshal.PtrToStructure(buffer, unmanagedType);
                return retobj;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        private byte[] SerializeExact(UnmanagedUserEnrollInTerminal_SC unmanagedObj)
        {
            try
            {
                Int32 rawsize = Marshal.SizeOf(unmanagedObj);
                IntPtr buffer = Marshal.AllocHGlobal(rawsize);
                // The inner finally frees the unmanaged buffer whether or not copying succeeds,
                // and the outer catch then turns any exception into a null result.
                try
                {
                    Marshal.StructureToPtr(unmanagedObj, buffer, false);
                    byte[] rawdatas = new byte[rawsize];
                    Marshal.Copy(buffer, rawdatas, 0, rawsize);
                    return rawdatas;
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion

        #region Metodos Publicos


        public byte[] GetByteListFromObject()
        {
            UnmanagedUserEnrollInTerminal_SC _enrollUser = new UnmanagedUserEnrollInTerminal_SC();

            _enrollUser.messageType = (int)_messageType;

            // Unlike the string fields of the other messages, the template is passed through with
            // no padding or truncation to a fixed width.
            _enrollUser.template = _template;
            return SerializeExact(_enrollUser);
        }


        public UserEnrollInTerminal_SC GetObjectFromBytes(byte[] message)
        {
            UserEnrollInTerminal_SC _userEnrollInTerminal = new UserEnrollInTerminal_SC();
            UnmanagedUserEnrollInTerminal_SC unmanagedGenericMessage = new UnmanagedUserEnrollInTerminal_SC();
            unmanagedGenericMessage = RawDeserialize(message, unmanagedGenericMessage.GetType());

            // The type code comes from the packet and replaces the EnrolUser set by the
            // parameterless constructor.
            _userEnrollInTerminal._messageType = (MessagesTypes_SC)unmanagedGenericMessage.messageType;

            _userEnrollInTerminal._template = unmanagedGenericMessage.template;
            return _userEnrollInTerminal;
        }

        #endregion
    }
}
