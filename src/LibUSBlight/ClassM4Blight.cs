namespace LibUSBlight
{
    // Frame: START <LightingMode> <BuzzerMode> <FlashFrequency> END, 5 bytes.
    public class ClassM4Blight : SerialLightBase
    {
        /// <summary>
        /// Each enum value is the byte sent in its frame position and starts at 1. Values of 0 are
        /// not defined.
        /// </summary>
        public enum LightingMode : byte
        {
            Off = 1,
            Green = 2,
            Blue = 3,
            Red = 4,
            Cyan = 5,
            Yellow = 6,
            Magenta = 7,
            White = 8
        }

        public enum BuzzerMode : byte
        {
            Off = 1,
            On = 2
        }

        public enum FlashFrequency : byte
        {
            NoFlash = 1,
            Flash085s = 2,
            Flash17s = 3,
            Flash25s = 4
        }

        public const byte START = 255;
        public const byte END = 170;

        // Combo-box label arrays, one per configurable byte, in the same
        // order as their enum. The enum's underlying values are 1-based
        // (Off = 1, ...), while combo selected-indexes are 0-based, so
        // convert with value - 1 when loading or reading back.
        public static readonly string[] ComboColors = {
            "Off", "Green", "Blue", "Red", "Cyan", "Yellow", "Magenta", "White"
        };

        /// <summary>
        /// Index i maps to BuzzerMode (i + 1).
        /// </summary>
        public static readonly string[] ComboBuzzer = {
            "Off", "On"
        };

        /// <summary>
        /// Index i maps to FlashFrequency (i + 1), so index 0, "No Flash", sends 1.
        /// </summary>
        public static readonly string[] ComboFlash = {
            "No Flash", "Flash 0.85s", "Flash 1.7s", "Flash 2.5s"
        };

        public byte[] BuildCommand(LightingMode light, BuzzerMode buzzer, FlashFrequency flash)
        {
            // For example, green with no buzzer and no flash is 255, 2, 1, 1, 170.
            return new byte[] { START, (byte)light, (byte)buzzer, (byte)flash, END };
        }

        /// <summary>
        /// Idle/off probe sent while scanning for devices: lights off, no
        /// buzzer and no flash. This device replies with the same 5-byte
        /// frame it was sent, so base class ResponseLength / IsSuccessResponse
        /// defaults apply.
        /// </summary>
        protected override byte[] ProbeCommand
        {
            // Off for all three fields is 255, 1, 1, 1, 170, and the echo must match it byte for
            // byte.
            get { return this.BuildCommand(LightingMode.Off, BuzzerMode.Off, FlashFrequency.NoFlash); }
        }
    }
}
