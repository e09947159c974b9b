/*
 * Carries a report that a user was deleted from a terminal (device id, enroll number and two
 * status flags) to and from a fixed-layout byte packet through
 * UnmanagedUserDeletedFromTerminal_SC. GetByteListFromObject fills the struct, writing the device
 * id as a 40-byte zero-padded array, and SerializeExact marshals it. GetObjectFromBytes reads a
 * packet with RawDeserialize into a new instance. Fields are set only by the constructors or by
 * decoding, and the properties have getters only.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace TCP_Messages.ServerToClientMessages {
    public class UserDeletedFromTerminal_SC
    {
        #region Atributos Privados

        /// <summary>
        /// Both constructors set UserDeletedFromTerminal, so serialized packets carry that type;
        /// decoding replaces it with the packet's own value without checking it.
        /// </summary>
        MessagesTypes_SC _messageType;

        string _deviceID;
        int _enrollNumber;
        bool _isSavedOK;
        bool _isCommandComplete;
        #endregion

        #region Propiedades

        public string deviceID
        {
            get { return _deviceID; }
        }
        public int EnrollNumber
        {
            get { return _enrollNumber; }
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

        #region Constructores

        public UserDeletedFromTerminal_SC()
        {
            _messageType = MessagesTypes_SC.UserDeletedFromTerminal;
        }

        public UserDeletedFromTerminal_SC(string deviceID, int enrollNumber, bool isSavedOK, bool isCommandComplete)
        {
            _messageType = MessagesTypes_SC.UserDeletedFromTerminal;

            _deviceID = deviceID;
            _enrollNumber = enrollNumber;
            _isSavedOK = isSavedOK;
            _isCommandComplete = isCommandComplete;
        }
        #endregion

        #region Metodos Privados

        private UnmanagedUserDeletedFromTerminal_SC RawDeserialize(byte[] rawdatas, Type unmanagedType)
        {
            // Reads exactly the struct's marshalled size from the start of rawdatas; a shorter
            // array makes Marshal.Copy throw out of this method, while a longer one has its tail
            // ignored.
            Int32 rawsize = Marshal.SizeOf(unmanagedType);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.Copy(rawdatas, 0, buffer, rawsize);
                UnmanagedUserDeletedFromTerminal_SC retobj = (UnmanagedUserDeletedFromTerminal_SC)Marshal.PtrToStructure(buffer, unmanagedType);
                return retobj;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Any marshalling exception turns into a null return instead of propagating, so
        /// GetByteListFromObject can return null.
        /// </summary>
        private byte[] SerializeExact(UnmanagedUserDeletedFromTerminal_SC unmanagedObj)
        {
            try
            {
                Int32 rawsize = Marshal.SizeOf(unmanagedObj);
                IntPtr buffer = Marshal.AllocHGlobal(rawsize);
                Marshal.StructureToPtr(unmanagedObj, buffer, false);
                byte[] rawdatas = new byte[rawsize];
                Marshal.Copy(buffer, rawdatas, 0, rawsize);
                Marshal.FreeHGlobal(buffer);
                return rawdatas;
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
            UnmanagedUserDeletedFromTerminal_SC _userDeleted = new UnmanagedUserDeletedFromTerminal_SC();

            _userDeleted.messageType = (int)_messageType;

            // The 40 sets the device id width on the wire: an id longer than 40 encoded bytes is
            // cut, and a null id throws in Encoding.GetBytes.
            _userDeleted.deviceID = this.getByteList(_deviceID, 40);
            _userDeleted.enrollNumber = _enrollNumber;
            _userDeleted.isSavedOK = _isSavedOK;
            _userDeleted.isCommandComplete = _isCommandComplete;
            return SerializeExact(_userDeleted);
        }
        
        /// <summary>
        /// Builds a zeroed array of size bytes and fills it from the Encoding.Default bytes,
        /// stopping at size.
        /// </summary>
        private byte[] getByteList(string dataToByte, int size)
        {
            byte[] b = new byte[size];
            byte[] datosBytes = Encoding.Default.GetBytes(dataToByte);
            for (int i = 0; i < datosBytes.Length; i++)
            {
                if (i >= b.Length)
                    return b;
                else
                    b[i] = datosBytes[i];
            }
            return b;
        }
        

        public UserDeletedFromTerminal_SC GetObjectFromBytes(byte[] message)
        {
            UserDeletedFromTerminal_SC _userDeletedFromTerminal = new UserDeletedFromTerminal_SC();
            UnmanagedUserDeletedFromTerminal_SC unmanagedGenericMessage = new UnmanagedUserDeletedFromTerminal_SC();
            unmanagedGenericMessage = RawDeserialize(message, unmanagedGenericMessage.GetType());

            _userDeletedFromTerminal._messageType = (MessagesTypes_SC)unmanagedGenericMessage.messageType;

            _userDeletedFromTerminal._deviceID = Encoding.Default.GetString(unmanagedGenericMessage.deviceID);
            // Trim('\0') drops the padding, so an id "T1" sent in 40 bytes decodes back to "T1".
            _userDeletedFromTerminal._deviceID = _userDeletedFromTerminal._deviceID.Trim('\0');
            _userDeletedFromTerminal._enrollNumber = unmanagedGenericMessage.enrollNumber;
            _userDeletedFromTerminal._isSavedOK = unmanagedGenericMessage.isSavedOK;
            _userDeletedFromTerminal._isCommandComplete = unmanagedGenericMessage.isCommandComplete;
            return _userDeletedFromTerminal;
        }

        #endregion
    }
}
