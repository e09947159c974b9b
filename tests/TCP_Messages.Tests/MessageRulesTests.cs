/*
 * Checks the edge behaviour of the byte layouts rather than ordinary round trips. The tests cover
 * text cut to its fixed field width, the type a ReadInfo_SC reports from its numeric argument, and
 * the inputs for which encoding gives null or decoding throws.
 */
using System.Linq;
using TCP_Messages.ServerToClientMessages;
using Xunit;

namespace TCP_Messages.Tests
{
    /// <summary>
    /// The rules the byte layouts rest on: fixed field sizes, the info type, and what gives null or
    /// an error.
    /// </summary>
    public class MessageRulesTests
    {
        [Fact]
        public void TextLongerThanItsFieldComesBackCutToTheField()
        {
            string longText = new string('x', 120);
            // A 45-character device id and a 120-character error come back as 40 and 100
            // characters, the widths of their fields.
            ErrorDevice_SC error = new ErrorDevice_SC().GetObjectFromBytes(new ErrorDevice_SC(new string('d', 45), longText).GetByteListFromObject());
            Assert.Equal(new string('d', 40), error.deviceID);
            Assert.Equal(new string('x', 100), error.Error);

            Assert.Equal(new string('x', 25), new ReadCardInTerminal_SC().GetObjectFromBytes(new ReadCardInTerminal_SC(longText).GetByteListFromObject()).Number);

            OfflineMoviments_SC moviment = new OfflineMoviments_SC(1, 0, 0, "1234567890AB", longText, false, "", "", "");
            OfflineMoviments_SC decoded = new OfflineMoviments_SC().GetObjectFromBytes(moviment.GetByteListFromObject());
            // Twelve characters written into the 10-byte workCode leave only the first ten.
            Assert.Equal("1234567890", decoded.WorkCode);
            Assert.Equal(new string('x', 25), decoded.Date);
        }

        [Theory]
        [InlineData(1, MessagesTypes_SC.ReadConfig)]
        [InlineData(0, MessagesTypes_SC.ReadSystemInfo)]
        public void ReadInfoTypeOneIsConfigAnyOtherIsSystemInfo(int type, MessagesTypes_SC expected)
        {
            Assert.Equal(expected, new MessageType_SC().GetMessageType(new ReadInfo_SC("info", type).GetByteListFromObject()));
        }

        [Fact]
        public void ReadCardWithNullNumberGivesNullBytes()
        {
            Assert.Null(new ReadCardInTerminal_SC(null).GetByteListFromObject());
        }

        [Fact]
        public void OfflineMovimentsFromShortPacketThrows()
        {
            byte[] packet = new OfflineMoviments_SC(7, 1, 1, "W", "D", true, "", "", "").GetByteListFromObject();
            // Twenty bytes are fewer than the 85-byte layout. Decoding is expected to throw an
            // ArgumentException or one of its subclasses.
            Assert.ThrowsAny<System.ArgumentException>(() => new OfflineMoviments_SC().GetObjectFromBytes(packet.Take(20).ToArray()));
        }

        [Fact]
        public void UserEnrollWithTemplateShorterThanFieldGivesNull()
        {
            // The template is one byte short of the 4823-byte template field, and encoding is
            // expected to return null.
            Assert.Null(new UserEnrollInTerminal_SC(new byte[4822]).GetByteListFromObject());
        }
    }
}
