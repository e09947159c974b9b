/*
 * Serializes and parses the terminal's answer to saving a user (device id, enroll number, a saved
 * flag and a completion flag) as a fixed-layout packet through UnmanagedUserSavedInTerminal_SC.
 * Serialization writes the device id as a 40-byte zero-padded field and marshals the struct with
 * SerializeExact. Parsing copies a packet into the struct with RawDeserialize and returns a new
 * instance with the id trimmed of zero bytes.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace TCP_Messages.ServerToClientMessages {
    public class UserSavedInTerminal_SC
    {
        #region Atributos Privados

        /// <summary>
        /// Both constructors set UserSavedInTerminal; after decoding it holds the packet's type
        /// code, whatever that is.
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

        public UserSavedInTerminal_SC()
        {
            _messageType = MessagesTypes_SC.UserSavedInTerminal;
        }

        public UserSavedInTerminal_SC(string deviceID, int enrollNumber, bool isSavedOK, bool isCommandComplete)
        {
            _messageType = MessagesTypes_SC.UserSavedInTerminal;

            _deviceID = deviceID;
            _enrollNumber = enrollNumber;
            _isSavedOK = isSavedOK;
            _isCommandComplete = isCommandComplete;
        }
        #endregion

        #region Metodos Privados
        
        private UnmanagedUserSavedInTerminal_SC RawDeserialize(byte[] rawdatas, Type unmanagedType)
        {
            // Only the first Marshal.SizeOf bytes of rawdatas are used; a message shorter than
            // that makes Marshal.Copy throw to the caller.
            Int32 rawsize = Marshal.SizeOf(unmanagedType);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.Copy(rawdatas, 0, buffer, rawsize);
                UnmanagedUserSavedInTerminal_SC retobj = (UnmanagedUserSavedInTerminal_SC)Marshal.PtrToStructure(buffer, unmanagedType);
                return retobj;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Exceptions while marshalling are swallowed and reported as a null return, which
        /// GetByteListFromObject passes on unchanged.
        /// </summary>
        private byte[] SerializeExact(UnmanagedUserSavedInTerminal_SC unmanagedObj)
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
            UnmanagedUserSavedInTerminal_SC _userSaved = new UnmanagedUserSavedInTerminal_SC();

            _userSaved.messageType = (int)_messageType;

            // Width 40 must match the receiver's layout for the field; longer ids are cut at 40
            // encoded bytes and a null id throws before marshalling.
            _userSaved.deviceID = this.getByteList(_deviceID, 40);
            _userSaved.enrollNumber = _enrollNumber;
            _userSaved.isSavedOK = _isSavedOK;
            _userSaved.isCommandComplete = _isCommandComplete;
            return SerializeExact(_userSaved);
        }
        
        /// <summary>
        /// Result length is always size: encoded bytes fill the front and the rest stays zero.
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
        

        public UserSavedInTerminal_SC GetObjectFromBytes(byte[] message)
        {
            UserSavedInTerminal_SC _userSavedInTerminal = new UserSavedInTerminal_SC();
            UnmanagedUserSavedInTerminal_SC unmanagedGenericMessage = new UnmanagedUserSavedInTerminal_SC();
            unmanagedGenericMessage = RawDeserialize(message, unmanagedGenericMessage.GetType());

            _userSavedInTerminal._messageType = (MessagesTypes_SC)unmanagedGenericMessage.messageType;
            _userSavedInTerminal._deviceID = Encoding.Default.GetString(unmanagedGenericMessage.deviceID);
            // Removes the zero padding; a device id using all 40 bytes has none and comes back as
            // sent.
            _userSavedInTerminal._deviceID = _userSavedInTerminal._deviceID.Trim('\0');
            _userSavedInTerminal._enrollNumber = unmanagedGenericMessage.enrollNumber;
            _userSavedInTerminal._isSavedOK = unmanagedGenericMessage.isSavedOK;
            _userSavedInTerminal._isCommandComplete = unmanagedGenericMessage.isCommandComplete;
            return _userSavedInTerminal;
        }
        #endregion
    }
}
