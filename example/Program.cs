/*
 * Encodes three server-to-client messages into byte arrays and then decodes each one as a receiver
 * would. MessageType_SC reads the leading type, and the switch hands the packet to a new instance
 * of the matching class, whose fields are printed.
 */
using System;
using System.Collections.Generic;
using TCP_Messages.ServerToClientMessages;

// The server side: three messages turned into their byte layouts.
List<byte[]> packets = new List<byte[]>
{
    new StatusDevice_SC("TERMINAL-01", true).GetByteListFromObject(),
    new DoorStatus_SC("TERMINAL-01", "DOOR-2", false).GetByteListFromObject(),
    new ParkingLotCount_SC("LOT-A", 120, 87).GetByteListFromObject()
};

// The client side: the leading type chooses the class that decodes each packet.
MessageType_SC reader = new MessageType_SC();
foreach (byte[] packet in packets)
{
    MessagesTypes_SC type = reader.GetMessageType(packet);
    // Types without a case here, such as ErrorDevice, fall through the switch and print nothing.
    switch (type)
    {
        case MessagesTypes_SC.StatusDevice:
            StatusDevice_SC status = new StatusDevice_SC().GetObjectFromBytes(packet);
            Console.WriteLine($"{type}: device {status.deviceID}, connected {status.Connected}");
            break;
        case MessagesTypes_SC.DoorStatus:
            DoorStatus_SC door = new DoorStatus_SC().GetObjectFromBytes(packet);
            Console.WriteLine($"{type}: device {door.IdDevice}, door {door.IdDoors}, open {door.IsOpen}");
            break;
        case MessagesTypes_SC.ParkingLotOcupation:
            ParkingLotCount_SC lot = new ParkingLotCount_SC().GetObjectFromBytes(packet);
            Console.WriteLine($"{type}: lot {lot.IdParkingLot}, {lot.ActualOcupation} of {lot.MaxOcupation}");
            break;
    }
}
