namespace LibUSBlight
{
    // Frame: START <Command> <Item ID> <State> END, 5 bytes; reply is a
    // single status byte.
    public class ClassOSlight : SerialLightBase
    {
        /// <summary>
        /// The value is sent as the item ID byte.
        /// </summary>
        public enum Colors : byte
        {
            AllLights = 0,
            Red = 1,
            Green = 2,
            Blue = 3,
            Yellow = 4,
            Cyan = 5,
            Purple = 6,
            White = 7
        }

        public enum State : byte
        {
            Off = 0,
            On = 1
        }

        public const byte START = 126;
        public const byte COLOR_CMD = 170;   // light on / off command
        public const byte BUZZER_CMD = 187;  // buzzer command
        public const byte END = 239;
        /// <summary>
        /// Index of "Buzzer" in ComboColors, one past White. Select it to call BuildBuzzerCommand
        /// instead of BuildColorCommand.
        /// </summary>
        public const int BUZZER_INDEX = 8;

        public const byte STATUS_OK = 0x00;

        public byte[] BuildColorCommand(Colors color, State state)
        {
            return new byte[] { START, COLOR_CMD, (byte)color, (byte)state, END };
        }

        public byte[] BuildBuzzerCommand(State state)
        {
            // The item ID is 0 for buzzer frames. For example, buzzer on is 126, 187, 0, 1, 239.
            return new byte[] { START, BUZZER_CMD, 0, (byte)state, END };
        }

        /// <summary>
        /// Labels for the color / buzzer combo box.
        /// Populate the combo from these so the text lives in one place.
        /// </summary>
        public static readonly string[] ComboColors = {
            "All Colors", "Red", "Green", "Blue", "Yellow", "Cyan", "Purple",
            "White", "Buzzer"
        };

        /// <summary>
        /// Idle/off probe sent while scanning for devices. The OS Light uses a
        /// single-byte status reply with a different success indicator,
        /// so ResponseLength and IsSuccessResponse are overridden below.
        /// </summary>
        protected override byte[] ProbeCommand
        {
            // Item 0 is AllLights, so the probe turns every light off: 126, 170, 0, 0, 239.
            get { return this.BuildColorCommand(Colors.AllLights, State.Off); }
        }

        protected override int ResponseLength(byte[] command)
        {
            // the status response is a single byte.
            return 1;
        }

        protected override bool IsSuccessResponse(byte[] command, byte[] response)
        {
            // Success is a first status byte of 0x00, independent of the command sent.
            return response != null && response.Length > 0 && response[0] == STATUS_OK;
        }
    }
}
