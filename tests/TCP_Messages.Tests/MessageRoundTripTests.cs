/*
 * Checks that each server-to-client message survives encoding and decoding. Every test builds a
 * message and turns it into bytes, confirms through Encode that MessageType_SC reads the expected
 * type from the packet, then decodes into a new instance and compares fields. The user-on-terminal
 * tests share RoundTripUser, which fixes the scalar fields and varies only the finger table, the
 * face table and the device type. Together they cover terminals that take raw template bytes,
 * terminals that take text, and a face given only as bytes.
 */
using System.Data;
using System.Linq;
using AccessUtils;
using DeviceConnections;
using TCP_Messages.ServerToClientMessages;
using Xunit;

namespace TCP_Messages.Tests
{
    /// <summary>
    /// One round trip per message: constructor, bytes, the type a receiver reads, the decoded fields.
    /// </summary>
    public class MessageRoundTripTests
    {
        /// <summary>
        /// Returns the bytes unchanged so a test can encode and check the type in one expression. A
        /// failed assertion stops the test before decoding is attempted.
        /// </summary>
        private static byte[] Encode(byte[] bytes, MessagesTypes_SC expectedType)
        {
            Assert.NotNull(bytes);
            Assert.Equal(expectedType, new MessageType_SC().GetMessageType(bytes));
            return bytes;
        }

        [Fact]
        public void StatusDevice()
        {
            byte[] bytes = Encode(new StatusDevice_SC("DEV-1", true).GetByteListFromObject(), MessagesTypes_SC.StatusDevice);
            StatusDevice_SC decoded = new StatusDevice_SC().GetObjectFromBytes(bytes);
            Assert.Equal(MessagesTypes_SC.StatusDevice, decoded.MessageType);
            Assert.Equal("DEV-1", decoded.deviceID);
            Assert.True(decoded.Connected);
        }

        [Fact]
        public void ErrorDevice()
        {
            // The accented letter in the error text checks that non-ASCII text comes back
            // unchanged within the 100-byte field.
            byte[] bytes = Encode(new ErrorDevice_SC("DEV-2", "Sin conexión").GetByteListFromObject(), MessagesTypes_SC.ErrorDevice);
            ErrorDevice_SC decoded = new ErrorDevice_SC().GetObjectFromBytes(bytes);
            Assert.Equal(MessagesTypes_SC.ErrorDevice, decoded.MessageType);
            Assert.Equal("DEV-2", decoded.deviceID);
            Assert.Equal("Sin conexión", decoded.Error);
        }

        [Fact]
        public void ResponseAcknowledge()
        {
            byte[] bytes = Encode(new ResponseAcknowledge_SC("DEV-3", "OPEN_DOOR").GetByteListFromObject(), MessagesTypes_SC.ResponseAcknowledge);
            ResponseAcknowledge_SC decoded = new ResponseAcknowledge_SC().GetObjectFromBytes(bytes);
            Assert.Equal(MessagesTypes_SC.ResponseAcknowledge, decoded.MessageType);
            Assert.Equal("DEV-3", decoded.deviceID);
            Assert.Equal("OPEN_DOOR", decoded.Parameter);
        }

        [Fact]
        public void DoorStatus()
        {
            byte[] bytes = Encode(new DoorStatus_SC("DEV-4", "D1", true).GetByteListFromObject(), MessagesTypes_SC.DoorStatus);
            DoorStatus_SC decoded = new DoorStatus_SC().GetObjectFromBytes(bytes);
            Assert.Equal(MessagesTypes_SC.DoorStatus, decoded.MessageType);
            Assert.Equal("DEV-4", decoded.IdDevice);
            Assert.Equal("D1", decoded.IdDoors);
            Assert.True(decoded.IsOpen);
        }

        [Fact]
        public void TimezoneStatus()
        {
            byte[] bytes = Encode(new TimezoneStatus_SC("DEV-5", "TZ1", true).GetByteListFromObject(), MessagesTypes_SC.TimezoneStatus);
            TimezoneStatus_SC decoded = new TimezoneStatus_SC().GetObjectFromBytes(bytes);
            Assert.Equal(MessagesTypes_SC.TimezoneStatus, decoded.MessageType);
            Assert.Equal("DEV-5", decoded.deviceID);
            Assert.Equal("TZ1", decoded.TimezoneId);
            Assert.True(decoded.Status);
        }

        [Fact]
        public void ParkingLotCount()
        {
            byte[] bytes = Encode(new ParkingLotCount_SC("LOT-A", 120, 87).GetByteListFromObject(), MessagesTypes_SC.ParkingLotOcupation);
            ParkingLotCount_SC decoded = new ParkingLotCount_SC().GetObjectFromBytes(bytes);
            Assert.Equal(MessagesTypes_SC.ParkingLotOcupation, decoded.MessageType);
            Assert.Equal("LOT-A", decoded.IdParkingLot);
            Assert.Equal(120, decoded.MaxOcupation);
            Assert.Equal(87, decoded.ActualOcupation);
        }

        [Fact]
        public void ReadCardInTerminal()
        {
            byte[] bytes = Encode(new ReadCardInTerminal_SC("0012345678").GetByteListFromObject(), MessagesTypes_SC.ReadCard);
            Assert.Equal("0012345678", new ReadCardInTerminal_SC().GetObjectFromBytes(bytes).Number);
        }

        [Fact]
        public void ReadInfoConfig()
        {
            // The second argument picks the type: 1 gives ReadConfig. This is asserted on the
            // encoded packet and again after re-encoding the decoded object, so the choice
            // survives decoding.
            byte[] bytes = Encode(new ReadInfo_SC("PORT=4370;MODE=TA", 1).GetByteListFromObject(), MessagesTypes_SC.ReadConfig);
            ReadInfo_SC decoded = new ReadInfo_SC().GetObjectFromBytes(bytes);
            Assert.Equal("PORT=4370;MODE=TA", decoded.Info);
            Assert.Equal(MessagesTypes_SC.ReadConfig, new MessageType_SC().GetMessageType(decoded.GetByteListFromObject()));
        }

        [Fact]
        public void UserEnrollInTerminal()
        {
            // 4823 bytes fill the template field exactly. The i % 251 keeps the values varied and
            // below 256; for example, index 260 gives 9.
            byte[] template = Enumerable.Range(0, 4823).Select(i => (byte)(i % 251)).ToArray();
            byte[] bytes = Encode(new UserEnrollInTerminal_SC(template).GetByteListFromObject(), MessagesTypes_SC.EnrolUser);
            Assert.Equal(template, new UserEnrollInTerminal_SC().GetObjectFromBytes(bytes).Template);
        }

        [Fact]
        public void UserSavedInTerminal()
        {
            // The last two booleans are true and false here, so swapping isSavedOK and
            // isCommandComplete would fail the test.
            byte[] bytes = Encode(new UserSavedInTerminal_SC("DEV-6", 1001, true, false).GetByteListFromObject(), MessagesTypes_SC.UserSavedInTerminal);
            UserSavedInTerminal_SC decoded = new UserSavedInTerminal_SC().GetObjectFromBytes(bytes);
            Assert.Equal("DEV-6", decoded.deviceID);
            Assert.Equal(1001, decoded.EnrollNumber);
            Assert.True(decoded.isSavedOK);
            Assert.False(decoded.isCommandComplete);
        }

        [Fact]
        public void UserDeletedFromTerminal()
        {
            byte[] bytes = Encode(new UserDeletedFromTerminal_SC("DEV-7", 1002, false, true).GetByteListFromObject(), MessagesTypes_SC.UserDeletedFromTerminal);
            UserDeletedFromTerminal_SC decoded = new UserDeletedFromTerminal_SC().GetObjectFromBytes(bytes);
            Assert.Equal("DEV-7", decoded.deviceID);
            Assert.Equal(1002, decoded.EnrollNumber);
            Assert.False(decoded.isSavedOK);
            Assert.True(decoded.isCommandComplete);
        }

        [Fact]
        public void AdminDeletedFromTerminal()
        {
            byte[] bytes = Encode(new AdminDeletedFromTerminal_SC("DEV-8", true, true).GetByteListFromObject(), MessagesTypes_SC.AdminDeletedFromTerminal);
            AdminDeletedFromTerminal_SC decoded = new AdminDeletedFromTerminal_SC().GetObjectFromBytes(bytes);
            Assert.Equal("DEV-8", decoded.deviceID);
            Assert.True(decoded.isSavedOK);
            Assert.True(decoded.isCommandComplete);
        }

        [Fact]
        public void OfflineMoviments()
        {
            // The arguments map in order to EnrollNumber, VerifyMode, ModeInOUT, WorkCode, Date,
            // LastMoviment, DoorID, TnaEvent and EventType, as the asserts below pair them. Every
            // text fits its field; the date's 19 characters are within 25.
            OfflineMoviments_SC sent = new OfflineMoviments_SC(1003, 1, 2, "WC7", "2026-12-13 08:30:00", true, "D3", "IN", "ACCESS");
            byte[] bytes = Encode(sent.GetByteListFromObject(), MessagesTypes_SC.MovimentsOffLine);
            OfflineMoviments_SC decoded = new OfflineMoviments_SC().GetObjectFromBytes(bytes);
            Assert.Equal(MessagesTypes_SC.MovimentsOffLine, decoded.MessageType);
            Assert.Equal(1003, decoded.EnrollNumber);
            Assert.Equal(1, decoded.VerifyMode);
            Assert.Equal(2, decoded.ModeInOUT);
            Assert.Equal("WC7", decoded.WorkCode);
            Assert.Equal("2026-12-13 08:30:00", decoded.Date);
            Assert.True(decoded.LastMoviment);
            Assert.Equal("D3", decoded.DoorID);
            Assert.Equal("IN", decoded.TnaEvent);
            Assert.Equal("ACCESS", decoded.EventType);
        }

        /// <summary>
        /// Reaches the class's own protected GenerateFacesTable.
        /// </summary>
        private class FacesTableSource : UsersOnTerminal_SC
        {
            public DataTable Make() { return GenerateFacesTable(); }
        }

        /// <summary>
        /// A new derived instance is built on each call. The tests add rows to the table it returns
        /// in the order faceId, tmpData, tmpLength, tmpDataBytes and read them back by those names.
        /// </summary>
        private static DataTable FacesTable() { return new FacesTableSource().Make(); }

        /// <summary>
        /// Shared body of the three user tests. It encodes with the given device type, which
        /// selects how templates are written, decodes the packet, and asserts the fixed scalar
        /// fields before returning the decoded user for the template checks.
        /// </summary>
        private static UsersOnTerminal_SC RoundTripUser(DataTable fingers, DataTable faces, DeviceConnection.DevicesType devType)
        {
            UsersOnTerminal_SC sent = new UsersOnTerminal_SC(1004, "Ana", "1234", 14, true, "998877", fingers, true, 55, faces);
            // Unlike the other messages here, encoding takes the device type, while decoding takes
            // only the bytes.
            byte[] bytes = Encode(sent.GetByteListFromObject(devType), MessagesTypes_SC.UserOnTerminal);
            UsersOnTerminal_SC decoded = new UsersOnTerminal_SC().GetObjectFromBytes(bytes);
            Assert.Equal(MessagesTypes_SC.UserOnTerminal, decoded.MessageType);
            Assert.Equal(1004, decoded.EnrollNumber);
            Assert.Equal("Ana", decoded.Name);
            Assert.Equal("1234", decoded.Password);
            Assert.Equal(14, decoded.Privilege);
            Assert.True(decoded.Enabled);
            Assert.Equal("998877", decoded.Card);
            Assert.True(decoded.LastUser);
            Assert.Equal(55, decoded.RfidCustomID);
            // There are ten rows whatever the input held, matching the ten fixed finger slots in
            // the packet; unused slots decode as rows with zero or empty values.
            Assert.Equal(10, decoded.Fingers.Rows.Count);
            return decoded;
        }

        [Fact]
        public void UsersOnTerminalRawBytesTerminal()
        {
            DataTable fingers = AccessUtils.AccessUtils.GenerateFingerTable();
            // Rows follow GenerateFingerTable's column order: fingerId, tmpData, tmpLength,
            // tmpDataBytes. For a raw-bytes terminal the text column is left empty.
            fingers.Rows.Add(3, "", 3, new byte[] { 9, 8, 7 });
            fingers.Rows.Add(6, "", 2, new byte[] { 5, 4 });
            // TTX500 is one of the terminal types that take raw template bytes.
            UsersOnTerminal_SC decoded = RoundTripUser(fingers, FacesTable(), DeviceConnection.DevicesType.TTX500);
            DataRow first = decoded.Fingers.Rows[0], second = decoded.Fingers.Rows[1];
            Assert.Equal(3, first["fingerId"]);
            Assert.Equal(3, first["tmpLength"]);
            // The decoded bytes fill the whole 4823-byte slot: the 3 given bytes, then 4820 zeros.
            // tmpLength still reports 3, so tmpLength, not the array length, gives the template's
            // size.
            Assert.Equal(new byte[] { 9, 8, 7 }.Concat(new byte[4820]), (byte[])first["tmpDataBytes"]);
            Assert.Equal(6, second["fingerId"]);
            Assert.Equal(2, second["tmpLength"]);
            // Here 2 given bytes plus 4821 zeros make up the 4823-byte slot.
            Assert.Equal(new byte[] { 5, 4 }.Concat(new byte[4821]), (byte[])second["tmpDataBytes"]);
            // The third finger slot was never filled and comes back with fingerId 0. No face rows
            // were added in this test, and the single face slot also decodes with faceId 0.
            Assert.Equal(0, decoded.Fingers.Rows[2]["fingerId"]);
            Assert.Equal(0, decoded.Faces.Rows[0]["faceId"]);
        }

        [Fact]
        public void UsersOnTerminalTextTerminal()
        {
            DataTable fingers = AccessUtils.AccessUtils.GenerateFingerTable();
            // For a text terminal the byte column is null and the template travels as text in
            // tmpData.
            fingers.Rows.Add(1, "TPL-ONE", 7, null);
            fingers.Rows.Add(2, "TPL-TWO-X", 9, null);
            DataTable faces = FacesTable();
            faces.Rows.Add(50, "FACE-TPL", 8, null);
            UsersOnTerminal_SC decoded = RoundTripUser(fingers, faces, DeviceConnection.DevicesType.Other);
            Assert.Equal(1, decoded.Fingers.Rows[0]["fingerId"]);
            Assert.Equal("TPL-ONE", decoded.Fingers.Rows[0]["tmpData"]);
            Assert.Equal(7, decoded.Fingers.Rows[0]["tmpLength"]);
            Assert.Equal(2, decoded.Fingers.Rows[1]["fingerId"]);
            Assert.Equal("TPL-TWO-X", decoded.Fingers.Rows[1]["tmpData"]);
            Assert.Equal(9, decoded.Fingers.Rows[1]["tmpLength"]);
            // An unused slot decodes with empty text rather than null.
            Assert.Equal("", decoded.Fingers.Rows[2]["tmpData"]);
            Assert.Equal(50, decoded.Faces.Rows[0]["faceId"]);
            Assert.Equal("FACE-TPL", decoded.Faces.Rows[0]["tmpData"]);
            Assert.Equal(8, decoded.Faces.Rows[0]["tmpLength"]);
        }

        [Fact]
        public void UsersOnTerminalFaceStoredOnlyAsBytes()
        {
            DataTable fingers = AccessUtils.AccessUtils.GenerateFingerTable();
            fingers.Rows.Add(1, "", 3, new byte[] { 9, 8, 7 });
            DataTable faces = FacesTable();
            // The face has bytes and no text, and BXTFace is a raw-bytes terminal, so the bytes
            // are what gets sent.
            faces.Rows.Add(50, "", 4, new byte[] { 1, 2, 3, 4 });
            DataRow face = RoundTripUser(fingers, faces, DeviceConnection.DevicesType.BXTFace).Faces.Rows[0];
            Assert.Equal(50, face["faceId"]);
            // Only the first four bytes are compared, since the decoded array may be longer than
            // the four bytes given.
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, ((byte[])face["tmpDataBytes"]).Take(4));
        }
    }
}
