/*
 * Carries a door's open or closed state for a device and turns it into a fixed-size byte block and
 * back. GetByteListFromObject pads both identifiers to 40 bytes each and puts them, with the type
 * code and the flag, into the unmanaged struct. SerializeExact then marshals that struct.
 * GetObjectFromBytes uses RawDeserialize on the received bytes and copies the decoded fields into
 * a new instance, which the read-only properties expose.
 */
using System;
using System.Text;
using System.ComponentModel;

namespace TCP_Messages.ServerToClientMessages
{
    public class DoorStatus_SC : System.ComponentModel.Component
    {
        /// <summary>
        /// Only the three-argument constructor sets this to DoorStatus. An instance made with the
        /// parameterless constructor keeps the enum's default value until GetObjectFromBytes fills
        /// it from the bytes.
        /// </summary>
        private MessagesTypes_SC _messageType;
        private string _idDevice;
        private string _idDoors;
        private bool _isOpen;

        #region Constructor
        public DoorStatus_SC()
		{
		}

        public DoorStatus_SC(string idDevice, string idDoors, bool isOpen)
        {

            _messageType = MessagesTypes_SC.DoorStatus;
            _idDevice = idDevice;
            _idDoors = idDoors;
            _isOpen = isOpen;
        }
        #endregion

        #region helper methods
        private UnmanagedDoorStatus_SC RawDeserialize(byte[] rawdatas, System.Type unmanagedType)
        {
            // Reads exactly the struct's marshalled size from the start of rawdatas, so a shorter
            // array cannot be decoded and a longer one has its tail ignored.
            int rawsize = System.Runtime.InteropServices.Marshal.SizeOf(unmanagedType);
            IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(rawsize);
            try
            {
                System.Runtime.InteropServices.Marshal.Copy(rawdatas, 0, buffer, rawsize);
                UnmanagedDoorStatus_SC retobj = (UnmanagedDoorStatus_SC)System.Runtime.InteropServices.Marshal.PtrToStructure(buffer, unmanagedType);
                return retobj;
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            }
        }

        private byte[] SerializeExact(UnmanagedDoorStatus_SC unmanagedObj)
        {
            try
            {
                // Any exception in this block is swallowed and reported as a null result.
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
            UnmanagedDoorStatus_SC unmanagedMessage = new UnmanagedDoorStatus_SC();
            unmanagedMessage.messageType = (int)_messageType;
            unmanagedMessage.idDevice = getByteList(_idDevice, 40);
            // The door and device identifiers each get their own 40-byte field, so a long value in
            // one cannot spill into the other.
            unmanagedMessage.idDoors = getByteList(_idDoors, 40);
            unmanagedMessage.isOpen = _isOpen;

            return SerializeExact(unmanagedMessage);
        }

        /// <summary>
        /// Builds a zero-filled array of size bytes and copies the encoded string into it from
        /// index 0, returning early when the index reaches size. For example, "Gate1" encodes to 5
        /// bytes, leaving bytes 5-39 zero.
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
        /// Returns a new object and leaves this one unchanged. The message type comes from the
        /// bytes, not from a constructor.
        /// </summary>
        public DoorStatus_SC GetObjectFromBytes(byte[] message)
        {
            DoorStatus_SC msgTmp = new DoorStatus_SC();

            UnmanagedDoorStatus_SC unmanaged = new UnmanagedDoorStatus_SC();
            unmanaged = RawDeserialize(message, unmanaged.GetType());
            msgTmp._messageType = (MessagesTypes_SC)unmanaged.messageType;
            // Trim('\0') drops the zero padding at both ends, restoring an identifier that was
            // shorter than 40 bytes.
            msgTmp._idDevice = System.Text.Encoding.Default.GetString(unmanaged.idDevice).Trim('\0');
            msgTmp._idDoors = System.Text.Encoding.Default.GetString(unmanaged.idDoors).Trim('\0');
            msgTmp._isOpen = unmanaged.isOpen;

            return msgTmp;
        }
        #endregion

        #region get-set procedure
        public MessagesTypes_SC MessageType { get { return _messageType; } }
        public string IdDevice { get { return _idDevice; } }
        public string IdDoors { get { return _idDoors; } }
        public bool IsOpen { get { return _isOpen; } }
        #endregion
    }
}
