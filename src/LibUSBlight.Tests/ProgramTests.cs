/*
 * Drives both forms through their controls the way a user would and checks the status text each
 * one shows. It then checks the Utils checksum round trip and the Utils conversions.
 */
using System.Windows.Forms;
using Xunit;

namespace LibUSBlight.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void StackLightCommanderSendsRedOnToTheOsLight()
        {
            using (StackLightCommander.MainForm form = new StackLightCommander.MainForm())
            {
                // Show makes the buttons visible, because PerformClick does nothing on a button
                // that cannot be selected.
                form.Show();
                // Index 1 is OS light. Setting it fires OnModelChanged, which swaps in a
                // ClassOSlight and refills the combos.
                form.cmbModel.SelectedIndex = 1;
                form.btnFind.PerformClick();
                Assert.Equal("/dev/ttyUSB1", form.cmbPort.Text);
                form.cmbCommand.SelectedItem = "Red";
                form.cmbState.SelectedItem = "On";
                form.btnSend.PerformClick();
                Assert.Equal("Sent 7eaa0101ef to /dev/ttyUSB1, reply 00", form.lblStatus.Text);
            }
        }

        [Fact]
        public void UsbLightTestSendsRedOnToTheUsbLight()
        {
            using (USBLightTest.MainForm form = new USBLightTest.MainForm())
            {
                form.Show();
                form.btnFind.PerformClick();
                Assert.Equal("/dev/ttyUSB0", form.cmbPort.Text);
                ((Button)form.pnlCommands.Controls["RED_ON"]).PerformClick();
                Assert.Equal("Reply A0-01-01-A2", form.lblStatus.Text);
            }
        }

        [Fact]
        public void UtilsChecksumAndConversions()
        {
            StackLightCommander.Utils utils = new StackLightCommander.Utils();
            byte[] data = { 0x10, 0x20, 0xF0 };
            utils.Add(data);
            byte checksum = utils.Generate();
            // 0x10 + 0x20 + 0xF0 is 0x120, whose low byte 0x20 gives 0xFF - 0x20 = 0xDF.
            Assert.Equal(0xDF, checksum);
            // Generate left the masked sum in place, so it is cleared first. Then 0x120 + 0xDF =
            // 0x1FF, whose low byte 0xFF validates.
            utils.Reset();
            utils.Add(data);
            utils.Add(checksum);
            Assert.True(utils.Validate());
            utils.Reset();
            utils.Add(data);
            // Without the checksum the low byte is 0x20, so validation fails.
            Assert.False(utils.Validate());

            Assert.Equal("0aff", utils.ByteArrayToString(new byte[] { 0x0A, 0xFF }));
            Assert.Equal(new byte[] { 65, 66 }, utils.StringToASCIIarray("AB"));
            Assert.Equal(new[] { "b", "a" }, utils.SwapArrayElement(new[] { "a", "b" }, 0, 1));
        }
    }
}
