/*
 * Holds fixed 4-byte frames for a light that echoes each command back; FindDevices probes with the
 * RED_OFF array itself, so editing that public field also changes the probe.
 */
namespace LibUSBlight
{
    public class ClassUSBlight : SerialLightBase
    {
        /// <summary>
        /// Off probe sent while scanning for devices. This device echoes the
        /// command, so the base class ResponseLength / IsSuccessResponse apply.
        /// </summary>
        protected override byte[] ProbeCommand
        {
            get { return RED_OFF; }
        }

        /// <summary>
        /// Each frame is 160, item, state, check byte; for ON and OFF frames the check byte is the
        /// sum of the first three, e.g. 160 + 1 + 1 = 162 for RED_ON.
        /// </summary>
        public byte[] RED_ON = new byte[4] { 160, 1, 1, 162 };
        /// <summary>
        /// A FLASH frame repeats the ON bytes and only adds 17 to the check byte, 162 + 17 = 179.
        /// </summary>
        public byte[] RED_FLASH = new byte[4] { 160, 1, 1, 179 };
        public byte[] RED_OFF = new byte[4] { 160, 1, 0, 161 };

        public byte[] GREEN_ON = new byte[4] { 160, 2, 1, 163 };
        public byte[] GREEN_FLASH = new byte[4] { 160, 2, 1, 180 };
        public byte[] GREEN_OFF = new byte[4] { 160, 2, 0, 162 };

        public byte[] YELLOW_ON = new byte[4] { 160, 3, 1, 164 };
        public byte[] YELLOW_FLASH = new byte[4] { 160, 3, 1, 181 };
        public byte[] YELLOW_OFF = new byte[4] { 160, 3, 0, 163 };

        public byte[] BLUE_ON = new byte[4] { 160, 5, 1, 166 };
        public byte[] BLUE_FLASH = new byte[4] { 160, 5, 1, 183 };
        public byte[] BLUE_OFF = new byte[4] { 160, 5, 0, 165 };

        public byte[] WHITE_ON = new byte[4] { 160, 6, 1, 167 };
        public byte[] WHITE_FLASH = new byte[4] { 160, 6, 1, 184 };
        public byte[] WHITE_OFF = new byte[4] { 160, 6, 0, 166 };

        public byte[] BUZZER_LOUD = new byte[4] { 160, 4, 1, 165 };
        /// <summary>
        /// Soft buzzer frames add 34 to the loud check byte, 165 + 34 = 199, and flash adds another
        /// 17, giving 216.
        /// </summary>
        public byte[] BUZZER_SOFT = new byte[4] { 160, 4, 1, 199 };
        public byte[] BUZZER_LOUD_FLASH = new byte[4] { 160, 4, 1, 182 };
        public byte[] BUZZER_SOFT_FLASH = new byte[4] { 160, 4, 1, 216 };
        public byte[] BUZZER_OFF = new byte[4] { 160, 4, 0, 164 };
    }
}
