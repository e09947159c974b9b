/*
 * Declares the message type numbers and the fixed byte layouts of the server-to-client packets.
 * Each layout struct opens with a four-byte messageType, so UnmanagedMessagesTypes_SC, which holds
 * only the enum, can read that prefix from any of them. Pack = 1 removes padding, and every
 * ByValArray field has a fixed width, so a packet's size and the offset of each field follow from
 * these declarations alone.
 */
using System;
using System.Runtime.InteropServices;

namespace TCP_Messages.ServerToClientMessages
{
    /// <summary>
    /// Leading type of every server-to-client packet; MessageType_SC reads it to choose the class
    /// that decodes the rest.
    /// </summary>
    public enum MessagesTypes_SC
    {
        /// <summary>
        /// Values count up from zero in declaration order (StatusDevice 0, AdminDeletedFromTerminal
        /// 14), so inserting or reordering members changes the number of every later member.
        /// </summary>
        StatusDevice,
        ErrorDevice,
        ResponseAcknowledge,
        DoorStatus,
        TimezoneStatus,
        ParkingLotOcupation,
        ReadCard,
        ReadSystemInfo,
        ReadConfig,
        EnrolUser,
        UserOnTerminal,
        MovimentsOffLine,
        UserSavedInTerminal,
        UserDeletedFromTerminal,
        AdminDeletedFromTerminal
    }

    #region interop structs
    /// <summary>
    /// The prefix every message shares: only its type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedMessagesTypes_SC
    {
        /// <summary>
        /// The enum's underlying type is int, so this four-byte field lines up with the int
        /// messageType that opens each struct below.
        /// </summary>
        public MessagesTypes_SC messageType;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedStatusDevice_SC
    {
        public int messageType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] deviceID;
        /// <summary>
        /// With default marshalling a bool field takes four bytes, so this layout is 4 + 40 + 4 =
        /// 48 bytes.
        /// </summary>
        public bool connected;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedErrorDevice
    {
        public int messageType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] deviceID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public byte[] error;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedResponseAcknowledge_SC
    {
        public int messageType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] deviceID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 70)]
        public byte[] parameter;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedDoorStatus_SC
    {
        public int messageType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] idDevice;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] idDoors;
        /// <summary>
        /// Layout: 4 + 40 + 40 + 4 = 88 bytes, with idDoors starting at offset 44.
        /// </summary>
        public bool isOpen;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedTimezoneStatus_SC
    {
        public int messageType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] deviceID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] timezone;
        public bool status;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedParkingLotCount_SC
    {
        public int messageType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] idParkingLot;
        /// <summary>
        /// The two counts follow the 40-byte name at offsets 44 and 48, for 4 + 40 + 4 + 4 = 52
        /// bytes.
        /// </summary>
        public int maxOcupation;
        public int actualOcupation;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedReadCardInTerminal_SC
    {
        /// <summary>
        /// Card numbers get a 25-byte field, so the whole layout is 29 bytes.
        /// </summary>
        public int messageType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
        public byte[] number;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedReadInfo_SC
    {
        public int messageType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public byte[] info;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedUserEnrollInTerminal_SC
    {
        public int messageType;
        /// <summary>
        /// The template field is 4823 bytes wide, the same width as UnmanagedFingers.templateData.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4823)]
        public byte[] template;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedUserSavedInTerminal_SC
    {
        public int messageType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] deviceID;
        public int enrollNumber;
        /// <summary>
        /// The two four-byte bools come after enrollNumber at offset 44: isSavedOK sits at 48 and
        /// isCommandComplete at 52, for 56 bytes in all.
        /// </summary>
        public bool isSavedOK;
        public bool isCommandComplete;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedUserDeletedFromTerminal_SC
    {
        public int messageType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] deviceID;
        public int enrollNumber;
        public bool isSavedOK;
        public bool isCommandComplete;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedAdminDeletedFromTerminal_SC
    {
        public int messageType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] deviceID;
        public bool isSavedOK;
        public bool isCommandComplete;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedOfflineMoviments_SC
    {
        public int messageType;
        public int enrollNumber;
        public int verifyMode;
        public int modeInOUT;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] workCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
        public byte[] date;
        /// <summary>
        /// lastMoviment sits at offset 51, between text fields. The whole layout is 4·4 + 10 + 25 +
        /// 4 + 3·10 = 85 bytes.
        /// </summary>
        public bool lastMoviment;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] doorID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] tnaEvent;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] eventType;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedUsersOnTerminal_SC
    {
        public int messageType;
        public int enrollNumber;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
        public byte[] name;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
        public byte[] password;
        public int privilege;
        public bool enabled;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
        public byte[] card;
        /// <summary>
        /// Each of the ten finger slots is an inline struct of 4 + 4823 + 4 = 4831 bytes, 48310
        /// bytes in all, so a user packet carries all ten slots whether or not they are used.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public UnmanagedFingers[] fingers;
        public bool lastUser;
        public int rfidCustomID;
        /// <summary>
        /// A single face slot of 4 + 45000 + 4 = 45008 bytes brings the whole user layout to 93417
        /// bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public UnmanagedFaces[] faces;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedFingers
    {
        public int fingerID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4823)]
        public byte[] templateData;
        public int templateLength;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnmanagedFaces
    {
        public int faceID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 45000)]
        public byte[] templateData;
        public int templateLength;
    }
    #endregion
}
