/*
 * Holds a parking lot's identifier with its maximum and current occupancy and converts it to and
 * from the fixed-size byte block of the matching unmanaged struct. The identifier is padded or cut
 * to 40 bytes, while the two counts are copied as integers. SerializeExact marshals the struct
 * into bytes, and RawDeserialize reverses this for GetObjectFromBytes, which builds a new
 * instance.
 */
using System;
using System.Text;
using System.ComponentModel;

namespace TCP_Messages.ServerToClientMessages
{
    public class ParkingLotCount_SC : System.ComponentModel.Component
    {
        /// <summary>
        /// Only the three-argument constructor sets ParkingLotOcupation here. The parameterless one
        /// leaves the enum default until GetObjectFromBytes reads the type from the bytes.
        /// </summary>
        private MessagesTypes_SC _messageType;
        private string _idParkingLot;
        private int _maxOcupation;
        private int _actualOcupation;

        #region constructor

        public ParkingLotCount_SC()
        {
        }

        /// <summary>
        /// The counts are stored exactly as given, and nothing here relates actualOcupation to
        /// maxOcupation. A pair such as 120 and 100 passes through unchanged.
        /// </summary>
        public ParkingLotCount_SC(string idParkingLot, int maxOcupation, int actualOcupation)
        {
            _messageType = MessagesTypes_SC.ParkingLotOcupation;
            _idParkingLot = idParkingLot;
            _maxOcupation = maxOcupation;
            _actualOcupation = actualOcupation;

        }
        #endregion        
		
        #region helper methods
        private UnmanagedParkingLotCount_SC RawDeserialize(byte[] rawdatas, System.Type unmanagedType)
        {
            // The size read comes from the struct type, so message must be at least that long;
            // surplus bytes are not read.
            int rawsize = System.Runtime.InteropServices.Marshal.SizeOf(unmanagedType);
            IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(rawsize);
            try
            {
                System.Runtime.InteropServices.Marshal.Copy(rawdatas, 0, buffer, rawsize);
                UnmanagedParkingLotCount_SC retobj = (UnmanagedParkingLotCount_SC)System.Runtime.InteropServices.Marshal.PtrToStructure(buffer, unmanagedType);
                return retobj;
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            }
        }
        private byte[] SerializeExact(UnmanagedParkingLotCount_SC unmanagedObj)
        {
            try
            {
                // Errors during marshalling are caught and turned into a null return value.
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
            UnmanagedParkingLotCount_SC unmanagedMessage = new UnmanagedParkingLotCount_SC();
            unmanagedMessage.messageType = (int)_messageType;
            unmanagedMessage.idParkingLot = getByteList(_idParkingLot, 40);
            // The counts go into the struct unchanged; only the string needs conversion to a
            // fixed-length byte array.
            unmanagedMessage.maxOcupation = _maxOcupation;
            unmanagedMessage.actualOcupation = _actualOcupation;

            return SerializeExact(unmanagedMessage);
        }

        /// <summary>
        /// Returns a size-byte array, copying encoded bytes from index 0 until either the string or
        /// the array ends. For example, "P2" with size 40 gives two data bytes followed by 38
        /// zeros.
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
        /// Returns a fresh object and does not touch this instance.
        /// </summary>
        public ParkingLotCount_SC GetObjectFromBytes(byte[] message)
        {
            ParkingLotCount_SC msgTmp = new ParkingLotCount_SC();

            UnmanagedParkingLotCount_SC unmanaged = new UnmanagedParkingLotCount_SC();
            unmanaged = RawDeserialize(message, unmanaged.GetType());
            msgTmp._messageType = (MessagesTypes_SC)unmanaged.messageType;
            // Strips the zero bytes that pad the 40-byte field, leaving the original identifier.
            msgTmp._idParkingLot = System.Text.Encoding.Default.GetString(unmanaged.idParkingLot).Trim('\0');
            msgTmp._maxOcupation = unmanaged.maxOcupation;
            msgTmp._actualOcupation = unmanaged.actualOcupation;

            return msgTmp;
        }
        #endregion 
       
        #region get-set procedure
        public MessagesTypes_SC MessageType { get { return _messageType; } }
        public string IdParkingLot { get { return _idParkingLot; } }
        public int MaxOcupation { get { return _maxOcupation; } }
        public int ActualOcupation { get { return _actualOcupation; } }
        #endregion
    }
}
