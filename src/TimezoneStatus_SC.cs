/*
 * Carries the status flag of a time zone on a device and converts it to and from the byte layout
 * of its unmanaged struct. The device and time zone identifiers each get a 40-byte field, filled
 * by getByteList, next to the type code and the flag. SerializeExact marshals the filled struct
 * into bytes, and RawDeserialize reads it back for GetObjectFromBytes, which returns a new
 * instance.
 */
using System;
using System.Text;
using System.ComponentModel;

namespace TCP_Messages.ServerToClientMessages
{
    public class TimezoneStatus_SC : System.ComponentModel.Component
    {
        /// <summary>
        /// The three-argument constructor sets TimezoneStatus. The parameterless one leaves the
        /// enum default until GetObjectFromBytes copies the type from the bytes.
        /// </summary>
        private MessagesTypes_SC _messageType;
        private string _idDevice;
        private string _idTimezone;
        private bool _status;

        #region Constructor
        public TimezoneStatus_SC()
		{
		}

        public TimezoneStatus_SC(string idDevice, string idTimezone, bool status)
        {

            _messageType = MessagesTypes_SC.TimezoneStatus;
            _idDevice = idDevice;
            _idTimezone = idTimezone;
            _status = status;
        }
        #endregion
       
        #region helper methods
        private UnmanagedTimezoneStatus_SC RawDeserialize(byte[] rawdatas, System.Type unmanagedType)
        {
            // Only SizeOf(unmanagedType) bytes are read from the start of rawdatas, so shorter
            // input cannot be decoded and longer input has its tail ignored.
            int rawsize = System.Runtime.InteropServices.Marshal.SizeOf(unmanagedType);
            IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(rawsize);
            try
            {
                System.Runtime.InteropServices.Marshal.Copy(rawdatas, 0, buffer, rawsize);
                UnmanagedTimezoneStatus_SC retobj = (UnmanagedTimezoneStatus_SC)System.Runtime.InteropServices.Marshal.PtrToStructure(buffer, unmanagedType);
                return retobj;
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            }
        }

        private byte[] SerializeExact(UnmanagedTimezoneStatus_SC unmanagedObj)
        {
            try
            {
                // Any exception thrown while marshalling is caught and becomes a null return.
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
            UnmanagedTimezoneStatus_SC unmanagedMessage = new UnmanagedTimezoneStatus_SC();
            unmanagedMessage.messageType = (int)_messageType;
            // The struct fields are named deviceID and timezone, while this class uses _idDevice
            // and _idTimezone. This mapping and the one in GetObjectFromBytes must stay in step.
            unmanagedMessage.deviceID = getByteList(_idDevice, 40);
            unmanagedMessage.timezone = getByteList(_idTimezone, 40);
            unmanagedMessage.status = _status;

            return SerializeExact(unmanagedMessage);
        }

        /// <summary>
        /// Returns a size-byte array with the encoded string copied from index 0 and zeros after
        /// it; the loop returns early once the index reaches size. For example, "TZ3" with size 40
        /// gives 3 data bytes and 37 zeros.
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
        /// Builds and returns a new instance from message without changing this one.
        /// </summary>
        public TimezoneStatus_SC GetObjectFromBytes(byte[] message)
        {
            TimezoneStatus_SC msgTmp = new TimezoneStatus_SC();

            UnmanagedTimezoneStatus_SC unmanaged = new UnmanagedTimezoneStatus_SC();
            unmanaged = RawDeserialize(message, unmanaged.GetType());
            msgTmp._messageType = (MessagesTypes_SC)unmanaged.messageType;
            msgTmp._idDevice = System.Text.Encoding.Default.GetString(unmanaged.deviceID).Trim('\0');
            // Trim('\0') removes the zero fill from each 40-byte identifier field.
            msgTmp._idTimezone = System.Text.Encoding.Default.GetString(unmanaged.timezone).Trim('\0');
            msgTmp._status = unmanaged.status;
            
            return msgTmp;
        }
        #endregion
        
        #region get-set procedure
        public MessagesTypes_SC MessageType { get { return _messageType; } }
        public string deviceID { get { return _idDevice; } }
        public string TimezoneId { get { return _idTimezone; } }
        public bool Status { get { return _status; } }
        #endregion
    }
}
