/*
 * Packs one terminal user, with identity fields plus finger and face templates held in DataTables,
 * into a fixed-layout packet through UnmanagedUsersOnTerminal_SC, and unpacks it again.
 * GetByteListFromObject turns strings into 25-byte zero-padded fields and table rows into
 * fixed-size template slots, taking each template from a text or a raw-byte column depending on
 * the device type. GetObjectFromBytes reads a packet with RawDeserialize and rebuilds both tables
 * from the decoded slots. Fields are set only by the constructors or on the new instance that
 * decoding returns.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Data;
using DeviceConnections;
using AccessUtils;

namespace TCP_Messages.ServerToClientMessages {
    public class UsersOnTerminal_SC : System.ComponentModel.Component 
    {
        #region Atributos

        MessagesTypes_SC _messageType;

        int _enrollNumber;
        string _name;
        string _password;
        int _privilege;
        bool _enabled;
        string _card;
        /// <summary>
        /// Rows are read and written by the column names fingerId, tmpData, tmpLength and
        /// tmpDataBytes, so any table stored here needs all four.
        /// </summary>
        DataTable _fingers;
        int _rfidCustomID;
        bool _lastUser;

        /// <summary>
        /// Same column layout as GenerateFacesTable, with faceId in place of fingerId.
        /// </summary>
        DataTable _faces;

        #endregion

        #region Constructores

        public UsersOnTerminal_SC() { }
        /// <summary>
        /// lastUser comes before rfidCustomID in this signature, unlike the field order, so
        /// positional callers must follow the parameter list.
        /// </summary>
        public UsersOnTerminal_SC(int enrollNumber, string name, string password, int privilege, bool enabled, string card, DataTable fingers, bool lastUser,int rfidCustomID, DataTable faces)
        {
            _messageType = MessagesTypes_SC.UserOnTerminal;

            _enrollNumber = enrollNumber;
            _name = name;
            _password = password;
            _privilege = privilege;
            _enabled = enabled;
            _card = card;
            _fingers = fingers;
            _rfidCustomID = rfidCustomID;
            _lastUser = lastUser;
            _faces = faces;
        } 
        #endregion

        #region Funciones Privadas

        /// <summary>
        /// Reads exactly the struct's marshalled size, which includes every template slot, so a
        /// packet must be at least that long or Marshal.Copy throws.
        /// </summary>
        private UnmanagedUsersOnTerminal_SC RawDeserialize(byte[] rawdatas, Type unmanagedType)
        {
            Int32 rawsize = Marshal.SizeOf(unmanagedType);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.Copy(rawdatas, 0, buffer, rawsize);
                UnmanagedUsersOnTerminal_SC retobj = (UnmanagedUsersOnTerminal_SC)Marshal.PtrToStructure(buffer, unmanagedType);
                return retobj;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// The buffer is freed in finally, and any exception, including a layout mismatch while
        /// marshalling, becomes a null return.
        /// </summary>
        private byte[] SerializeExact(UnmanagedUsersOnTerminal_SC unmanagedObj)
        {
            try
            {
                Int32 rawsize = Marshal.SizeOf(unmanagedObj);
                IntPtr buffer = Marshal.AllocHGlobal(rawsize);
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
            catch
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
        public byte[] GetByteListFromObject(DeviceConnection.DevicesType devType)
        {
            // devType affects only how templates are taken from the tables; name, password and
            // card are each written as 25-byte zero-padded fields.
            UnmanagedUsersOnTerminal_SC _usersResponse = new UnmanagedUsersOnTerminal_SC();

            _usersResponse.messageType = (int)_messageType;

            _usersResponse.enrollNumber = _enrollNumber;
            _usersResponse.name = this.getByteList(_name, 25);
            _usersResponse.password = this.getByteList(_password, 25);
            _usersResponse.privilege = _privilege;
            _usersResponse.enabled = _enabled;
            _usersResponse.card = this.getByteList(_card, 25);
            // _fingers and _faces are enumerated row by row, so both must be non-null tables; the
            // parameterless constructor sets neither.
            _usersResponse.fingers = this.GetFingerArray(_fingers, devType);
            _usersResponse.lastUser = _lastUser;
            _usersResponse.rfidCustomID = _rfidCustomID;
            _usersResponse.faces = this.GetFacesArray(_faces, devType);
            return SerializeExact(_usersResponse);
        }

        /// <summary>
        /// Crea un array por cada finger enrolado en el terminal
        /// </summary>
        /// <returns>UnmanagedFingers[] </returns>
        private UnmanagedFingers[] GetFingerArray(DataTable fingers, DeviceConnection.DevicesType devType)
        {
            
            int i = 0;
            Boolean converterToAsci = true;
            // Ten fixed slots filled in table order, slot 0 first; slots with no matching row keep
            // the default struct value.
            UnmanagedFingers[] fingerArray = new UnmanagedFingers[10];

            // For the listed types the template comes as raw bytes from tmpDataBytes; every other
            // type, including any not named here, has its tmpData string encoded with
            // Encoding.Default.
            if (devType == DeviceConnection.DevicesType.BXTFace
                || devType == DeviceConnection.DevicesType.BXTFing
                || devType == DeviceConnection.DevicesType.BXTIris
                || devType == DeviceConnection.DevicesType.BXTNano
                || devType == DeviceConnection.DevicesType.BXTVein
                || devType == DeviceConnection.DevicesType.TA700 
                || devType == DeviceConnection.DevicesType.TBG3SERIES 
                || devType == DeviceConnection.DevicesType.TBO2SERIES
                || devType == DeviceConnection.DevicesType.TBXSERIES
                || devType == DeviceConnection.DevicesType.TTR300 
                || devType == DeviceConnection.DevicesType.TTX300 
                || devType == DeviceConnection.DevicesType.TTX400 
                || devType == DeviceConnection.DevicesType.TTX500
                )
            {
                converterToAsci = false;
            }
            foreach (DataRow x in fingers.Rows)
            {
                UnmanagedFingers _objFinger = new UnmanagedFingers();
                _objFinger.fingerID = Convert.ToInt32(x["fingerId"]);
                // Text mode: tmpData is encoded and zero-padded or cut to 4823 bytes.
                if (converterToAsci)
                    _objFinger.templateData = getByteList(x["tmpData"].ToString(), 4823);
                else
                {
                    try
                    {
                        // The cast throws on DBNull, and AddBytes throws for an array longer than
                        // 4823 bytes; either case lands in the catch and leaves an all-zero
                        // template.
                        _objFinger.templateData = (byte[])x["tmpDataBytes"];
                        _objFinger.templateData = AddBytes(_objFinger.templateData, 4823);
                    }
                    catch
                    {
                        _objFinger.templateData = new byte[4823];
                    }
                }
                // tmpLength is copied from its own column rather than derived from the bytes, so a
                // 1200-byte template travels as 4823 bytes with whatever length the column holds.
                _objFinger.templateLength = Convert.ToInt32(x["tmpLength"]);
                fingerArray[i] = _objFinger;
                i++;
            }
            return fingerArray;
        }

        /// <summary>
        /// Crea un array por cada cara enrolada en el terminal
        /// </summary>
        /// <returns>UnmanagedFaces[] </returns>
        private UnmanagedFaces[] GetFacesArray(DataTable faces, DeviceConnection.DevicesType devType)
        {
            int i = 0;
            Boolean converterToAsci = true;
            // A single slot, so the face row is placed in slot 0 with a 45000-byte template.
            UnmanagedFaces[] faceArray = new UnmanagedFaces[1];
            // Same device list as GetFingerArray; both lists decide text versus raw-byte mode and
            // must match for fingers and faces to be encoded alike.
            if (devType == DeviceConnection.DevicesType.BXTFace
                || devType == DeviceConnection.DevicesType.BXTFing
                || devType == DeviceConnection.DevicesType.BXTIris
                || devType == DeviceConnection.DevicesType.BXTNano
                || devType == DeviceConnection.DevicesType.BXTVein
                || devType == DeviceConnection.DevicesType.TA700 
                || devType == DeviceConnection.DevicesType.TBG3SERIES 
                || devType == DeviceConnection.DevicesType.TBO2SERIES
                || devType == DeviceConnection.DevicesType.TBXSERIES
                || devType == DeviceConnection.DevicesType.TTR300 
                || devType == DeviceConnection.DevicesType.TTX300 
                || devType == DeviceConnection.DevicesType.TTX400 
                || devType == DeviceConnection.DevicesType.TTX500
                )
            {
                converterToAsci = false;
            }
            foreach (DataRow x in faces.Rows)
            {
                UnmanagedFaces _objFace = new UnmanagedFaces();
                _objFace.faceID = Convert.ToInt32(x["faceId"]);
                if (converterToAsci)
                    _objFace.templateData = getByteList(x["tmpData"].ToString(), 45000);
                else
                {
                    try
                    {
                        // Raw-byte mode pads to 45000; a DBNull value or a longer array falls to
                        // the catch and yields 45000 zero bytes.
                        _objFace.templateData = (byte[])x["tmpDataBytes"];
                        _objFace.templateData = AddBytes(_objFace.templateData, 45000);
                        
                    }
                    catch
                    {
                        _objFace.templateData = new byte[45000];
                    }
                }
                // When tmpData is empty and bytes exist, the raw bytes, padded to 45000, replace
                // the buffer set above, even for string-mode devices.
                if (x["tmpData"].ToString().Length > 0)
                {

                }
                else if (x["tmpDataBytes"] != null && x["tmpDataBytes"] != DBNull.Value)
                {
                    _objFace.templateData = AddBytes((byte[])x["tmpDataBytes"], 45000);
                }
                // As with fingers, the length comes from tmpLength and not from the padded buffer.
                _objFace.templateLength = Convert.ToInt32(x["tmpLength"]);
                faceArray[i] = _objFace;
                i++;
            }
            return faceArray;
        }

        /// <summary>
        /// Defines the four columns that GetFacesArray reads and getDataTableFromFacesList writes;
        /// renaming one breaks the lookups by name in both.
        /// </summary>
        protected DataTable GenerateFacesTable()
        {
            DataTable returnTable = new DataTable();
            returnTable.Columns.Add("faceId", typeof(Int32));
            returnTable.Columns.Add("tmpData", typeof(string));
            returnTable.Columns.Add("tmpLength", typeof(Int32));
            returnTable.Columns.Add("tmpDataBytes", typeof(byte[]));
            return returnTable;
        }

        /// <summary>
        /// Output is always size bytes: encoded text up to size, zeros after it.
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
        /// Decoding fills and returns a new instance; the object it is called on is left as it was.
        /// </summary>
        public UsersOnTerminal_SC GetObjectFromBytes(byte[] message)
        {
            UsersOnTerminal_SC _usersOnTerminal = new UsersOnTerminal_SC();
            UnmanagedUsersOnTerminal_SC unmanagedGenericMessage = new UnmanagedUsersOnTerminal_SC();
            unmanagedGenericMessage = RawDeserialize(message, unmanagedGenericMessage.GetType());

            _usersOnTerminal._messageType = (MessagesTypes_SC)unmanagedGenericMessage.messageType;

            _usersOnTerminal._enrollNumber = unmanagedGenericMessage.enrollNumber;
            _usersOnTerminal._name = Encoding.Default.GetString(unmanagedGenericMessage.name);
            _usersOnTerminal._name = _usersOnTerminal._name.Trim('\0');
            _usersOnTerminal._password = Encoding.Default.GetString(unmanagedGenericMessage.password);
            _usersOnTerminal._password = _usersOnTerminal._password.Trim('\0');
            _usersOnTerminal._privilege = unmanagedGenericMessage.privilege;
            _usersOnTerminal._enabled = unmanagedGenericMessage.enabled;
            _usersOnTerminal._card = Encoding.Default.GetString(unmanagedGenericMessage.card);
            _usersOnTerminal._card = _usersOnTerminal._card.Trim('\0');
            // One row is produced per decoded slot, not per enrolled finger, so empty slots appear
            // as rows too.
            _usersOnTerminal._fingers = this.getDataTableFromFingerList(unmanagedGenericMessage.fingers);
            _usersOnTerminal._lastUser = unmanagedGenericMessage.lastUser;
            _usersOnTerminal._rfidCustomID = unmanagedGenericMessage.rfidCustomID;

            _usersOnTerminal._faces = this.getDataTableFromFacesList(unmanagedGenericMessage.faces);
            return _usersOnTerminal;
        }

        /// <summary>
        /// Takes its columns from AccessUtils.GenerateFingerTable and sets values by name, so that
        /// table needs fingerId, tmpData, tmpLength and tmpDataBytes. A slot that carried no
        /// template gives tmpData "" and an all-zero tmpDataBytes.
        /// </summary>
        private DataTable getDataTableFromFingerList(UnmanagedFingers[] fingerList) 
        {
            DataTable returnTable = AccessUtils.AccessUtils.GenerateFingerTable();
            DataRow fingerRow;
            for (int i = 0; i < fingerList.Length; i++)
            {
                fingerRow = returnTable.NewRow();
                fingerRow["fingerId"] = fingerList[i].fingerID;
                // For raw-byte device types this is a text reading of binary data; tmpDataBytes
                // holds the exact bytes.
                fingerRow["tmpData"] = Encoding.Default.GetString(fingerList[i].templateData);
                fingerRow["tmpData"] = ((string)fingerRow["tmpData"]).Trim('\0');
                fingerRow["tmpLength"] = fingerList[i].templateLength;
                // The padded array is stored whole, so tmpLength is the only record of how many
                // bytes are meaningful.
                fingerRow["tmpDataBytes"] = fingerList[i].templateData;
                returnTable.Rows.Add(fingerRow);
            }
            return returnTable;
            
        }

        private DataTable getDataTableFromFacesList(UnmanagedFaces[] facesList)
        {
            DataTable returnTable = this.GenerateFacesTable();
            returnTable.Rows.Clear();
            DataRow faceRow;
            for (int i = 0; i < facesList.Length; i++)
            {
                faceRow = returnTable.NewRow();
                faceRow["faceId"] = facesList[i].faceID;
                // Decoded and trimmed in one step, with the same rule as for fingers: zero padding
                // is removed from both ends.
                faceRow["tmpData"] = Encoding.Default.GetString(facesList[i].templateData).Trim('\0');
                faceRow["tmpLength"] = facesList[i].templateLength;
                // Keeps the full padded 45000-byte-wide array as decoded, not trimmed to
                // tmpLength.
                faceRow["tmpDataBytes"] = facesList[i].templateData;
                returnTable.Rows.Add(faceRow);
            }
            return returnTable;
        }

        /// <summary>
        /// Returns a new size-byte array with src at the front; new arrays start zeroed, so
        /// everything after src is 0. For example, a 3000-byte src with size 4823 leaves bytes 3000
        /// to 4822 zero. Array.Copy throws if src is null or longer than size.
        /// </summary>
        private byte[] AddBytes(byte[] src, int size)
        {
            byte[] dst = new byte[size];
            Array.Copy(src, dst, src.Length);
            for(int i = src.Length; i < size; i++)
            {
                dst[i] = 0;
            }
            return dst;
        }


        #endregion

        #region Propiedades
        /// <summary>
        /// Devuelve el rfidCustomID
        /// </summary>
        /// <returns>Int32</returns>
        public int RfidCustomID
        {
            get { return _rfidCustomID; }
        }

        /// <summary>
        /// Devuelve el MessageType
        /// </summary>
        /// <returns>MessagesTypes enum</returns>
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
        /// Devuelve el name
        /// </summary>
        /// <returns>string</returns>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Devuelve el password
        /// </summary>
        /// <returns>string</returns>
        public string Password
        {
            get { return _password; }
        }

        /// <summary>
        /// Devuelve el privilege
        /// </summary>
        /// <returns>int</returns>
        public int Privilege
        {
            get { return _privilege; }
        }

        /// <summary>
        /// Devuelve el enabled
        /// </summary>
        /// <returns>bool</returns>
        public bool Enabled
        {
            get { return _enabled; }
        }

        /// <summary>
        /// Devuelve el card
        /// </summary>
        /// <returns>string</returns>
        public string Card
        {
            get { return _card; }
        }

        /// <summary>
        /// Devuelve el fingers
        /// </summary>
        /// <returns>DataTable</returns>
        public DataTable Fingers
        {
            // Returns the stored table itself, so a caller's edits to it change what
            // GetByteListFromObject later sends.
            get { return _fingers; }
        }

        /// <summary>
        /// Devuelve el lastUser
        /// </summary>
        /// <returns>bool</returns>
        public bool LastUser
        {
            get { return _lastUser; }
        }

        /// <summary>
        /// Devuelve el faces
        /// </summary>
        /// <returns>DataTable</returns>
        public DataTable Faces
        {
            // Same sharing as Fingers: the caller gets the stored face table, not a copy.
            get { return _faces; }
        }

        #endregion
    }
}
