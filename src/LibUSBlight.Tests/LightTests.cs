// Run against the stand-in lights of stubs/ (stubs/with-lights): USB light on /dev/ttyUSB0, OS
// light on /dev/ttyUSB1, M4B light on /dev/ttyUSB2. They are shared, so tests run one at a time.
extern alias Earlier;
using Xunit;
using LibUSBlight;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LibUSBlight.Tests
{
    /// <summary>
    /// Each test builds its light through this helper, so every light uses the same 300 response
    /// wait. The new() constraint lets the object initializer work on any SerialLightBase subclass.
    /// </summary>
    public class LightTests
    {
        private static T Light<T>() where T : SerialLightBase, new()
        {
            return new T { SerialResponseWaitTime = 300 };
        }

        [Fact]
        public void UsbLightIsFoundAndEchoesCommands()
        {
            ClassUSBlight light = Light<ClassUSBlight>();
            // FindDevices should list only the port whose light answers as this model, so ttyUSB1
            // and ttyUSB2 are left out.
            Assert.Equal(new[] { "/dev/ttyUSB0" }, light.FindDevices());
            light.CommPort = "/dev/ttyUSB0";
            Assert.Equal(light.GREEN_ON, light.SendCommand(light.GREEN_ON));
        }

        [Fact]
        public void OsLightIsFoundAndAnswersStatus()
        {
            ClassOSlight light = Light<ClassOSlight>();
            Assert.Equal(new[] { "/dev/ttyUSB1" }, light.FindDevices());
            light.CommPort = "/dev/ttyUSB1";
            // The OS light does not echo. It answers both a colour command and a buzzer command
            // with the single byte 00.
            Assert.Equal(new byte[] { 0x00 }, light.SendCommand(light.BuildColorCommand(ClassOSlight.Colors.Red, ClassOSlight.State.On)));
            Assert.Equal(new byte[] { 0x00 }, light.SendCommand(light.BuildBuzzerCommand(ClassOSlight.State.On)));
        }

        [Fact]
        public void M4bLightIsFoundAndEchoesCommands()
        {
            ClassM4Blight light = Light<ClassM4Blight>();
            Assert.Equal(new[] { "/dev/ttyUSB2" }, light.FindDevices());
            light.CommPort = "/dev/ttyUSB2";
            byte[] command = light.BuildCommand(ClassM4Blight.LightingMode.Green, ClassM4Blight.BuzzerMode.On, ClassM4Blight.FlashFrequency.Flash17s);
            // Green, On and Flash17s build FF 02 02 03 AA, and the M4B light echoes that frame
            // back.
            Assert.Equal(new byte[] { 255, 2, 2, 3, 170 }, light.SendCommand(command));

            // The earlier copy's RED_ON is the same M4B frame, and the light takes it.
            Earlier::LibUSBlight.ClassM4Blight earlier = new Earlier::LibUSBlight.ClassM4Blight { SerialResponseWaitTime = 300, CommPort = "/dev/ttyUSB2" };
            // Red with the buzzer off and no flash must build exactly the bytes of the
            // Earlier-alias class's RED_ON field. That frame is then sent and echoed.
            Assert.Equal(light.BuildCommand(ClassM4Blight.LightingMode.Red, ClassM4Blight.BuzzerMode.Off, ClassM4Blight.FlashFrequency.NoFlash), earlier.RED_ON);
            Assert.Equal(earlier.RED_ON, earlier.SendCommand(earlier.RED_ON));
        }

        [Fact]
        public void SettersKeepOnlyWhatTheyAccept()
        {
            ClassUSBlight light = Light<ClassUSBlight>();
            // Each setter gets a valid value and then an invalid one, and the asserts expect the
            // invalid one to be dropped. So 12345 baud, 4 data bits and a missing port leave
            // 19200, 7 and ttyUSB0.
            light.Baud = 19200;
            light.Baud = 12345;
            light.DataBits = 7;
            light.DataBits = 4;
            light.CommPort = "/dev/ttyUSB0";
            light.CommPort = "/dev/nosuchport";
            Assert.Equal(19200, light.Baud);
            Assert.Equal(7, light.DataBits);
            Assert.Equal("/dev/ttyUSB0", light.CommPort);

            // Parity reads back in its enum spelling, so odd becomes Odd. An unknown name resets
            // Parity to None and StopBits to One rather than keeping the previous value.
            light.Parity = "odd";
            Assert.Equal("Odd", light.Parity);
            light.Parity = "bogus";
            Assert.Equal("None", light.Parity);
            light.StopBits = "Two";
            Assert.Equal("Two", light.StopBits);
            light.StopBits = "bogus";
            Assert.Equal("One", light.StopBits);

            // SendSerial opens the port with these settings; the stand-in answers at any of them.
            Assert.Equal(light.RED_ON, light.SendCommand(light.RED_ON));
        }

        [Fact]
        public void SendCommandReturnsNullWithoutAReply()
        {
            ClassUSBlight light = Light<ClassUSBlight>();
            // No CommPort has been set yet, so the send returns null.
            Assert.Null(light.SendCommand(light.RED_ON));
            light.CommPort = "/dev/ttyUSB0";
            // A null or empty command also yields null, as does a send with StopBits set to None.
            Assert.Null(light.SendCommand(null));
            Assert.Null(light.SendCommand(new byte[0]));

            light.StopBits = "None";
            Assert.Null(light.SendCommand(light.RED_ON));

            // The OS light takes no USB frame, so it stays silent.
            light.StopBits = "One";
            // StopBits is back to One, so only the port differs from a send that gets a reply.
            light.CommPort = "/dev/ttyUSB1";
            Assert.Null(light.SendCommand(light.RED_ON));
        }
    }
}
