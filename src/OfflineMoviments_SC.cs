/*
 * Converts one offline movement record between an object with read-only properties and a
 * fixed-layout byte packet, using UnmanagedOfflineMoviments_SC as the interop layout.
 * GetByteListFromObject copies the fields into that struct, turning each string into a
 * fixed-width, zero-padded byte array, and SerializeExact marshals the struct to bytes.
 * GetObjectFromBytes runs RawDeserialize on a received packet and builds a new instance, decoding
 * the byte arrays back into strings with zero bytes trimmed. Both directions use Encoding.Default,
 * so text round-trips only when sender and receiver share that encoding.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace TCP_Messages.ServerToClientMessages {
    public class OfflineMoviments_SC : System.ComponentModel.Component
    {
        #region Atributos

        /// <summary>
        /// Only the parameterized constructor sets this to MovimentsOffLine, so an instance from
        /// the parameterless constructor holds the enum's default value; GetObjectFromBytes sets it
        /// on the new instance from whatever type code the packet carries.
        /// </summary>
        MessagesTypes_SC _messageType;

        int _enrollNumber;
        int _verifyMode;
        int _modeInOUT;
        /// <summary>
        /// Text fields stay as whole strings here and become fixed-width arrays only when
        /// serialized, so a value longer than its field is cut on the wire but kept in full in this
        /// object.
        /// </summary>
        string _workCode;
        string _date;
        bool _lastMoviment;
        string _doorID;
        string _tnaEvent;
        string _eventType;
        #endregion

        #region Constructores

        public OfflineMoviments_SC() { }
        public OfflineMoviments_SC(int enrollNumber, int verifyMode, int modeInOUT, string workCode, string date, bool lastMoviment, string doorID, string tnaEvent, string eventType)
        {
            _messageType = MessagesTypes_SC.MovimentsOffLine;

            _enrollNumber = enrollNumber;
            _verifyMode = verifyMode;
            _modeInOUT = modeInOUT;
            _workCode = workCode;
            _date = date;
            _lastMoviment = lastMoviment;
            _doorID = doorID;
            _tnaEvent = tnaEvent;
            _eventType = eventType;
        }

        #endregion
        #region Funciones Privadas

        /// <summary>
        /// Copies exactly the struct's size; a short message throws.
        /// </summary>
        private UnmanagedOfflineMoviments_SC RawDeserialize(byte[] rawdatas, Type unmanagedType)
        {
            // The struct's marshalled size, not rawdatas.Length, decides how much is read, so any
            // bytes past that size in a longer message are ignored.
            Int32 rawsize = Marshal.SizeOf(unmanagedType);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.Copy(rawdatas, 0, buffer, rawsize);
                UnmanagedOfflineMoviments_SC retobj = (UnmanagedOfflineMoviments_SC)Marshal.PtrToStructure(buffer, unmanagedType);
                return retobj;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Marshals the struct into a new unmanaged buffer of its exact marshalled size and copies
        /// that into a managed array. Any exception is caught and returned as null, so callers of
        /// GetByteListFromObject must check for null.
        /// </summary>
        private byte[] SerializeExact(UnmanagedOfflineMoviments_SC unmanagedObj)
        {
            try
            {
                Int32 rawsize = Marshal.SizeOf(unmanagedObj);
                IntPtr buffer = Marshal.AllocHGlobal(rawsize);
                // false because the buffer is freshly allocated and holds no earlier structure
                // whose contents would need releasing.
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

        #region Funciones Publicas

        /// <summary>
        /// Retorna un array de bytes con los datos del objeto
        /// </summary>
        /// <returns>un array de bytes</returns>
        public byte[] GetByteListFromObject()
        {
            UnmanagedOfflineMoviments_SC unmanaged = new UnmanagedOfflineMoviments_SC();

            unmanaged.messageType = (int)_messageType;
            unmanaged.enrollNumber = _enrollNumber;
            unmanaged.verifyMode = _verifyMode;
            unmanaged.modeInOUT = _modeInOUT;
            // Field widths on the wire are 10 bytes for workCode, doorID, tnaEvent and eventType,
            // and 25 for date; a 19-character single-byte date fills bytes 0 to 18 and leaves 6
            // zeros. A null string makes Encoding.GetBytes throw here, before serialization is
            // reached.
            unmanaged.workCode = this.getByteList(_workCode, 10);
            unmanaged.date = this.getByteList(_date, 25);
            unmanaged.lastMoviment = _lastMoviment;

            unmanaged.doorID = this.getByteList(_doorID, 10);
            unmanaged.tnaEvent = this.getByteList(_tnaEvent, 10);
            unmanaged.eventType = this.getByteList(_eventType, 10);


            return SerializeExact(unmanaged);
        }

        /// <summary>
        /// Copies at most size encoded bytes into a zeroed array, so shorter text is zero-padded
        /// and longer text is cut, possibly inside a multibyte character. For example, 12 encoded
        /// bytes into size 10 keep bytes 0 to 9, and the loop returns once i reaches 10.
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


        /// <summary>
        /// Any decoding error, such as a packet shorter than the struct, reaches the caller.
        /// </summary>
        public OfflineMoviments_SC GetObjectFromBytes(byte[] message)
        {
            // Decoding fills a new instance, so the object GetObjectFromBytes is called on keeps
            // its own fields unchanged.
            OfflineMoviments_SC _returnMessage = new OfflineMoviments_SC();

            UnmanagedOfflineMoviments_SC unmanaged = new UnmanagedOfflineMoviments_SC();
            unmanaged = RawDeserialize(message, unmanaged.GetType());

            _returnMessage._messageType = (MessagesTypes_SC)unmanaged.messageType;
            _returnMessage._enrollNumber = unmanaged.enrollNumber;
            _returnMessage._verifyMode = unmanaged.verifyMode;
            _returnMessage._modeInOUT = unmanaged.modeInOUT;
            _returnMessage._workCode = Encoding.Default.GetString(unmanaged.workCode);
            // Trim('\0') removes the padding added by getByteList, and also any zero bytes at the
            // start; a field filled to its full width has no padding to remove.
            _returnMessage._workCode = _returnMessage._workCode.Trim('\0');
            _returnMessage._date = Encoding.Default.GetString(unmanaged.date);
            _returnMessage._date = _returnMessage._date.Trim('\0');
            _returnMessage._lastMoviment = unmanaged.lastMoviment;

            _returnMessage._doorID = Encoding.Default.GetString(unmanaged.doorID);
            _returnMessage._doorID = _returnMessage._doorID.Trim('\0');
            _returnMessage._tnaEvent = Encoding.Default.GetString(unmanaged.tnaEvent);
            _returnMessage._tnaEvent = _returnMessage._tnaEvent.Trim('\0');
            _returnMessage._eventType = Encoding.Default.GetString(unmanaged.eventType);
            _returnMessage._eventType = _returnMessage._eventType.Trim('\0');

            return _returnMessage;
        }

        #endregion
        #region Propiedades

        /// <summary>
        /// Devuelve el MessageType
        /// </summary>
        /// <returns>MessagesTypes_SC enum</returns>
        public MessagesTypes_SC MessageType
        {
            get { return _messageType; }
        }

        /// <summary>
        /// Devuelve el enrolNumber
        /// </summary>
        /// <returns>int</returns>
        public int EnrollNumber
        {
            get { return _enrollNumber; }
        }

        /// <summary>
        /// Devuelve el verifyMode
        /// </summary>
        /// <returns>int</returns>
        public int VerifyMode
        {
            get { return _verifyMode; }
        }

        /// <summary>
        /// Devuelve el modeInOUT
        /// </summary>
        /// <returns>int</returns>
        public int ModeInOUT
        {
            get { return _modeInOUT; }
        }

        /// <summary>
        /// Devuelve el workCode
        /// </summary>
        /// <returns>string</returns>
        public string WorkCode
        {
            get { return _workCode; }
        }

        /// <summary>
        /// Devuelve el date
        /// </summary>
        /// <returns>string</returns>
        public string Date
        {
            get { return _date; }
        }

        /// <summary>
        /// Devuelve el lastMoviment
        /// </summary>
        /// <returns>bool</returns>
        public bool LastMoviment
        {
            get { return _lastMoviment; }
        }

        /// <summary>
        /// After a round trip these three values are at most 10 encoded bytes long and carry no
        /// zero padding.
        /// </summary>
        public string DoorID
        {
            get { return _doorID; }
        }
        public string TnaEvent
        {
            get { return _tnaEvent; }
        }
        public string EventType
        {
            get { return _eventType; }
        }
        #endregion
    }
}
