/*
 * Drives three kinds of tower light over serial ports with one shared pattern: each class stores
 * port settings through validating properties, and SendCommand passes a byte command to
 * SendSerial. SendSerial opens a new SerialPort with those settings, clears its input, writes the
 * command, waits until enough reply bytes are buffered or the class timer switches itself off,
 * reads what arrived and closes the port. FindDevices sets CommPort to each system port in turn,
 * sends RED_OFF as a probe and keeps the ports whose reply passes the class's test. The classes
 * differ in command tables, in the reply length they wait for, in wait time and in what counts as
 * a valid reply.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Timers;

namespace LibUSBlight
{
    /// <summary>
    /// Recognizes a light when it echoes a command back byte for byte, waiting for as many reply
    /// bytes as the command has.
    /// </summary>
    public class ClassUSBlight
    {
        /// <summary>
        /// Stays empty until the CommPort setter accepts a name that the system currently lists.
        /// </summary>
        private string mCommPort = "";
        private int mBaud = 9600;
        private System.IO.Ports.Parity mParity = System.IO.Ports.Parity.None;
        private int mDataBits = 8;
        private System.IO.Ports.StopBits mStopBits = System.IO.Ports.StopBits.One;
        /// <summary>
        /// Upper bound in milliseconds on how long SendSerial waits for a reply; it becomes the
        /// timer's Interval.
        /// </summary>
        private int mSerialResponseWaitTime = 1000;

        /// <summary>
        /// Each table is written to the port as is, all of its bytes, by SendCommand.
        /// </summary>
        public byte[] RED_ON = { 0xA0, 0x01, 0x01, 0xA2 };
        public byte[] RED_FLASH = { 0xA0, 0x01, 0x01, 0xB3 };
        public byte[] RED_OFF = { 0xA0, 0x01, 0x00, 0xA1 };
        public byte[] GREEN_ON = { 0xA0, 0x02, 0x01, 0xA3 };
        public byte[] GREEN_FLASH = { 0xA0, 0x02, 0x01, 0xB4 };
        public byte[] GREEN_OFF = { 0xA0, 0x02, 0x00, 0xA2 };
        public byte[] YELLOW_ON = { 0xA0, 0x03, 0x01, 0xA4 };
        public byte[] YELLOW_FLASH = { 0xA0, 0x03, 0x01, 0xB5 };
        public byte[] YELLOW_OFF = { 0xA0, 0x03, 0x00, 0xA3 };
        public byte[] BLUE_ON = { 0xA0, 0x05, 0x01, 0xA6 };
        public byte[] BLUE_FLASH = { 0xA0, 0x05, 0x01, 0xB7 };
        public byte[] BLUE_OFF = { 0xA0, 0x05, 0x00, 0xA5 };
        public byte[] WHITE_ON = { 0xA0, 0x06, 0x01, 0xA7 };
        public byte[] WHITE_FLASH = { 0xA0, 0x06, 0x01, 0xB8 };
        public byte[] WHITE_OFF = { 0xA0, 0x06, 0x00, 0xA6 };
        public byte[] BUZZER_LOUD = { 0xA0, 0x04, 0x01, 0xA5 };
        public byte[] BUZZER_LOUD_FLASH = { 0xA0, 0x04, 0x01, 0xB6 };
        public byte[] BUZZER_SOFT = { 0xA0, 0x04, 0x01, 0xC7 };
        public byte[] BUZZER_SOFT_FLASH = { 0xA0, 0x04, 0x01, 0xD8 };
        public byte[] BUZZER_OFF = { 0xA0, 0x04, 0x00, 0xA4 };

        /// <summary>
        /// One timer per instance: SendSerial arms it on every send and OnTimedEvent turns it off,
        /// which ends the wait loop.
        /// </summary>
        private System.Timers.Timer tmr = new System.Timers.Timer();

        /// <summary>
        /// Leaves CommPort set to the last port that was probed rather than to a found one, so set
        /// CommPort again before sending. Each silent port costs the full wait, e.g. 3 ports with
        /// no light at 1000 ms take about 3 s.
        /// </summary>
        public string[] FindDevices()
        {
            string[] arrayPorts = SerialPort.GetPortNames();
            // Sized for the case where every port answers, then trimmed to the count that did.
            string[] arrayValidatedPorts = new string[arrayPorts.Length];
            int _validPortCount = 0;

            foreach (var _port in arrayPorts) {
                this.CommPort = _port;
                // CommPort keeps its old value for a port gone since GetPortNames, so skip that port.
                if (this.CommPort != _port) { continue; }
                // The probe is a real command, so every light that answers also gets RED_OFF.
                byte[] response = SendCommand(this.RED_OFF);

                // The reply must be exactly RED_OFF; a shorter, longer or empty reply fails
                // SequenceEqual.
                if ((response != null) && (response.SequenceEqual(this.RED_OFF))) {
                    arrayValidatedPorts[_validPortCount] = _port;
                    _validPortCount++;
                }
            }

            // resize the return value to ensure no null elements
            Array.Resize<string>(ref arrayValidatedPorts, _validPortCount);

            return arrayValidatedPorts;
        }
        public byte[] SendCommand(byte[] command)
        {
            // The command doubles as the expected reply, so the wait lasts until as many bytes as
            // the command holds have arrived.
            return SendSerial(this.CommPort, command, command.Length, command);
        }
        /// <summary>
        /// The setter matches exact names against the current port list; an unknown name is ignored
        /// and the old value kept.
        /// </summary>
        public string CommPort
        {
            get { return mCommPort; }
            set {

                foreach (string _eachCommPort in System.IO.Ports.SerialPort.GetPortNames()) {
                    if (_eachCommPort == value){
                        mCommPort = value;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Only the listed rates are stored; any other value, e.g. 100000, leaves the previous rate
        /// in place.
        /// </summary>
        public int Baud
        {
            get { return mBaud; }
            set
            {
                switch (value)
                {
                    case 300:
                    case 600:
                    case 1200:
                    case 2400:
                    case 4800:
                    case 9600:
                    case 14400:
                    case 19200:
                    case 28800:
                    case 38400:
                    case 57600:
                    case 115200:
                        mBaud = value;
                        break;
                }
            }
        }
        /// <summary>
        /// Getter returns the enum name, e.g. "None". Setter ignores case and falls back to None
        /// for unknown text; a null value throws on ToUpper.
        /// </summary>
        public string Parity
        {
            get { return System.Convert.ToString(this.mParity); }
            set
            {
                switch (value.ToUpper())
                {
                    case "EVEN":
                        this.mParity = System.IO.Ports.Parity.Even;
                        break;
                    case "MARK":
                        this.mParity = System.IO.Ports.Parity.Mark;
                        break;
                    case "NONE":
                        this.mParity = System.IO.Ports.Parity.None;
                        break;
                    case "ODD":
                        this.mParity = System.IO.Ports.Parity.Odd;
                        break;
                    case "SPACE":
                        this.mParity = System.IO.Ports.Parity.Space;
                        break;
                    default:
                        this.mParity = System.IO.Ports.Parity.None;
                        break;

                }
            }
        }
        /// <summary>
        /// Only 5 to 9 are stored; other values keep the previous setting.
        /// </summary>
        public int DataBits
        {
            get { return mDataBits; }
            set
            {
                if ((value == 5) || (value == 6) || (value == 7) || (value == 8) || (value == 9))
                {
                    this.mDataBits = value;
                }
            }
        }
        /// <summary>
        /// Case-insensitive like Parity; unknown text resets to One rather than keeping the old
        /// value.
        /// </summary>
        public string StopBits
        {
            get { return System.Convert.ToString(this.mStopBits); }
            set
            {
                switch (value.ToUpper())
                {
                    case "NONE":
                        this.mStopBits = System.IO.Ports.StopBits.None;
                        break;
                    case "ONE":
                        this.mStopBits = System.IO.Ports.StopBits.One;
                        break;
                    case "ONEPOINTFIVE":
                        this.mStopBits = System.IO.Ports.StopBits.OnePointFive;
                        break;
                    case "TWO":
                        this.mStopBits = System.IO.Ports.StopBits.Two;
                        break;
                    default:
                        this.mStopBits = System.IO.Ports.StopBits.One;
                        break;

                }
            }
        }
        /// <summary>
        /// Not checked; a value of zero or less makes the timer's Interval assignment throw inside
        /// SendSerial, which then returns null.
        /// </summary>
        public int SerialResponseWaitTime
        {
            get { return mSerialResponseWaitTime; }
            set { this.mSerialResponseWaitTime = value; }
        }

        /// <summary>
        /// Returns null if any step throws, for example when the port cannot be opened. Otherwise
        /// it returns every byte buffered when the wait ended, which may be empty or shorter than
        /// expected after a timeout. Only expectedReturn's length is used, never its contents.
        /// </summary>
        private byte[] SendSerial(string commPort, byte[] buffer, int byteCount, byte[] expectedReturn)
        {
            // default return value
            byte[] serialReturn = null;
            System.IO.Ports.SerialPort selectedPort = null;

            try
            {
                // A new port object on every call, opened and closed here, so no port stays held
                // between commands.
                selectedPort = new System.IO.Ports.SerialPort(commPort);

                selectedPort.BaudRate = this.Baud;
                selectedPort.DataBits = this.DataBits;
                // The enum fields go straight in because the StopBits and Parity properties expose
                // strings.
                selectedPort.StopBits = this.mStopBits;
                selectedPort.Parity = this.mParity;

                if (!selectedPort.IsOpen)
                {
                    selectedPort.Open();
                }

                // Drops stale input so that only bytes arriving after this write count toward the
                // reply.
                selectedPort.DiscardInBuffer();
                selectedPort.Write(buffer, 0, byteCount);

                // setup a delay, with one handler however many sends this instance makes
                this.tmr.Elapsed -= new ElapsedEventHandler(OnTimedEvent);
                this.tmr.Elapsed += new ElapsedEventHandler(OnTimedEvent);
                // Each send restarts the count from this interval, so one wait never shortens the
                // next.
                this.tmr.Interval = this.SerialResponseWaitTime;
                this.tmr.Enabled = true;

                // Busy-waits until the timer turns itself off or enough bytes are buffered. With a
                // 4-byte expectation and 4 bytes in after 20 ms it exits at once; with no reply it
                // exits after about 1000 ms with 0 bytes, giving an empty array rather than null.
                do {
                } while (this.tmr.Enabled && (selectedPort.BytesToRead < expectedReturn.Length));


                // Sized to what is buffered at this moment, which can exceed the expected length;
                // bytes that arrive later are not read.
                serialReturn = new byte[selectedPort.BytesToRead];
                selectedPort.Read(serialReturn, 0, serialReturn.Length);

                // Closing and disposing frees the port so the next call can open it again.
                if (selectedPort.IsOpen){
                    selectedPort.Close();
                }
                selectedPort.Dispose();
                selectedPort = null;
                return serialReturn;
            }
            // An exception after Open must not leave the port open for the next call.
            catch{ if (selectedPort != null) selectedPort.Dispose(); }
            // return the default value if there is something wrong
            return serialReturn;
        }
        /// <summary>
        /// Runs on a timer thread; clearing Enabled is the signal the wait loop in SendSerial
        /// watches for.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            this.tmr.Enabled = false;
        }
    }
    /// <summary>
    /// Recognizes a light by its status reply: it waits for one byte and treats a first byte of
    /// zero as success.
    /// </summary>
    public class ClassOSlight
    {
        private string mCommPort = "";
        private int mBaud = 9600;
        private System.IO.Ports.Parity mParity = System.IO.Ports.Parity.None;
        private int mDataBits = 8;
        private System.IO.Ports.StopBits mStopBits = System.IO.Ports.StopBits.One;
        private int mSerialResponseWaitTime = 1000;

        public enum Colors {
            Red = 1,
            Green = 2,
            Blue = 3,
            Yellow = 4,
            Cyan = 5,
            Purple = 6,
        }

        public enum State {
            Off = 0,
            On = 1,
        }

        /// <summary>
        /// Compared with byte.ToString(), which is decimal, so "0" matches only a byte of value
        /// zero.
        /// </summary>
        private string success = "0";
        private string failure = "1";

        // Signal protocols
        public const Int32 START = 0x7E;
        /// <summary>
        /// START, COLOR_CMD and END frame the five-byte packets below.
        /// </summary>
        public const Int32 COLOR_CMD = 0xAA;
        public const Int32 BUZZER_CMD = 0xBB;
        public const Int32 END = 0xEF;

        /// <summary>
        /// Template frame with START first, COLOR_CMD second, two zero bytes and END last.
        /// </summary>
        public byte[] DATA_PACKET = { START, COLOR_CMD, 0x00, 0x00, END };

        /// <summary>
        /// RED_ON and RED_OFF are built from the frame constants and differ only in their fourth
        /// byte; the tables after them are literal four-byte arrays.
        /// </summary>
        public byte[] RED_ON  = { START, COLOR_CMD, 0x01, 0x01, END };
        public byte[] RED_OFF = { START, COLOR_CMD, 0x01, 0x00, END };
        public byte[] GREEN_ON = { 0xA0, 0x02, 0x01, 0xA3 };
        public byte[] GREEN_FLASH = { 0xA0, 0x02, 0x01, 0xB4 };
        public byte[] GREEN_OFF = { 0xA0, 0x02, 0x00, 0xA2 };
        public byte[] YELLOW_ON = { 0xA0, 0x03, 0x01, 0xA4 };
        public byte[] YELLOW_FLASH = { 0xA0, 0x03, 0x01, 0xB5 };
        public byte[] YELLOW_OFF = { 0xA0, 0x03, 0x00, 0xA3 };
        public byte[] BLUE_ON = { 0xA0, 0x05, 0x01, 0xA6 };
        public byte[] BLUE_FLASH = { 0xA0, 0x05, 0x01, 0xB7 };
        public byte[] BLUE_OFF = { 0xA0, 0x05, 0x00, 0xA5 };
        public byte[] WHITE_ON = { 0xA0, 0x06, 0x01, 0xA7 };
        public byte[] WHITE_FLASH = { 0xA0, 0x06, 0x01, 0xB8 };
        public byte[] WHITE_OFF = { 0xA0, 0x06, 0x00, 0xA6 };
        public byte[] BUZZER_LOUD = { 0xA0, 0x04, 0x01, 0xA5 };
        public byte[] BUZZER_LOUD_FLASH = { 0xA0, 0x04, 0x01, 0xB6 };
        public byte[] BUZZER_SOFT = { 0xA0, 0x04, 0x01, 0xC7 };
        public byte[] BUZZER_SOFT_FLASH = { 0xA0, 0x04, 0x01, 0xD8 };
        public byte[] BUZZER_OFF = { 0xA0, 0x04, 0x00, 0xA4 };

        /// <summary>
        /// Shared by every send of this instance, as in ClassUSBlight.
        /// </summary>
        private System.Timers.Timer tmr = new System.Timers.Timer();

        /// <summary>
        /// A port counts as found only if at least one byte came back and the first one is zero;
        /// any further bytes are ignored.
        /// </summary>
        public string[] FindDevices()
        {
            string[] arrayPorts = SerialPort.GetPortNames();
            string[] arrayValidatedPorts = new string[arrayPorts.Length];
            int _validPortCount = 0;

            foreach (var _port in arrayPorts) {
                this.CommPort = _port;
                // CommPort keeps its old value for a port gone since GetPortNames, so skip that port.
                if (this.CommPort != _port) { continue; }
                byte[] response = SendCommand(this.RED_OFF);

                if ((response != null) && (response.Length > 0)) {
                    if (response[0].ToString() == this.success) {
                        arrayValidatedPorts[_validPortCount] = _port;
                        _validPortCount++;
                    }
                }
            }
            // resize the return value to ensure no null elements
            Array.Resize<string>(ref arrayValidatedPorts, _validPortCount);

            return arrayValidatedPorts;
        }
        public byte[] SendCommand(byte[] command)
        {
            // Only the length matters, so the wait ends as soon as the first reply byte arrives.
            byte[] returnBytesExpected = { 0x00 };
            return SendSerial(this.CommPort, command, command.Length, returnBytesExpected);
        }
        /// <summary>
        /// Same exact-name check as ClassUSBlight.CommPort.
        /// </summary>
        public string CommPort
        {
            get { return mCommPort; }
            set
            {

                foreach (string _eachCommPort in System.IO.Ports.SerialPort.GetPortNames())
                {
                    if (_eachCommPort == value)
                    {
                        mCommPort = value;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Unlisted rates are ignored, keeping the previous one.
        /// </summary>
        public int Baud
        {
            get { return mBaud; }
            set
            {
                switch (value)
                {
                    case 300:
                    case 600:
                    case 1200:
                    case 2400:
                    case 4800:
                    case 9600:
                    case 14400:
                    case 19200:
                    case 28800:
                    case 38400:
                    case 57600:
                    case 115200:
                        mBaud = value;
                        break;
                }
            }
        }
        /// <summary>
        /// Unknown text falls back to None; null throws on ToUpper.
        /// </summary>
        public string Parity
        {
            get { return System.Convert.ToString(this.mParity); }
            set{
                switch (value.ToUpper())
                {
                    case "EVEN":
                        this.mParity = System.IO.Ports.Parity.Even;
                        break;
                    case "MARK":
                        this.mParity = System.IO.Ports.Parity.Mark;
                        break;
                    case "NONE":
                        this.mParity = System.IO.Ports.Parity.None;
                        break;
                    case "ODD":
                        this.mParity = System.IO.Ports.Parity.Odd;
                        break;
                    case "SPACE":
                        this.mParity = System.IO.Ports.Parity.Space;
                        break;
                    default:
                        this.mParity = System.IO.Ports.Parity.None;
                        break;

                }
            }
        }
        /// <summary>
        /// Only 5 to 9 are stored.
        /// </summary>
        public int DataBits
        {
            get { return mDataBits; }
            set
            {
                if ((value == 5) || (value == 6) || (value == 7) || (value == 8) || (value == 9))
                {
                    this.mDataBits = value;
                }
            }
        }
        /// <summary>
        /// Unknown text resets to One.
        /// </summary>
        public string StopBits
        {
            get { return System.Convert.ToString(this.mStopBits); }
            set{
                switch (value.ToUpper()){
                    case "NONE":
                        this.mStopBits = System.IO.Ports.StopBits.None;
                        break;
                    case "ONE":
                        this.mStopBits = System.IO.Ports.StopBits.One;
                        break;
                    case "ONEPOINTFIVE":
                        this.mStopBits = System.IO.Ports.StopBits.OnePointFive;
                        break;
                    case "TWO":
                        this.mStopBits = System.IO.Ports.StopBits.Two;
                        break;
                    default:
                        this.mStopBits = System.IO.Ports.StopBits.One;
                        break;
                }
            }
        }
        /// <summary>
        /// Must stay above zero, or the timer setup throws and the send returns null.
        /// </summary>
        public int SerialResponseWaitTime
        {
            get { return mSerialResponseWaitTime; }
            set { this.mSerialResponseWaitTime = value; }
        }

        /// <summary>
        /// Same open, clear, write, wait, read and close sequence as ClassUSBlight.SendSerial; an
        /// exception yields null, a timeout yields what arrived.
        /// </summary>
        private byte[] SendSerial(string commPort, byte[] buffer, int byteCount, byte[] expectedReturn)
        {
            // default return value
            byte[] serialReturn = null;
            System.IO.Ports.SerialPort selectedPort = null;

            try
            {
                selectedPort = new System.IO.Ports.SerialPort(commPort);

                selectedPort.BaudRate = this.Baud;
                selectedPort.DataBits = this.DataBits;
                selectedPort.StopBits = this.mStopBits;
                selectedPort.Parity = this.mParity;

                if (!selectedPort.IsOpen)
                {
                    selectedPort.Open();
                }

                // Clears input first so an earlier reply cannot be taken for this one.
                selectedPort.DiscardInBuffer();
                selectedPort.Write(buffer, 0, byteCount);

                // setup a delay, with one handler however many sends this instance makes
                this.tmr.Elapsed -= new ElapsedEventHandler(OnTimedEvent);
                this.tmr.Elapsed += new ElapsedEventHandler(OnTimedEvent);
                // Interval is reloaded on every send, so changes to SerialResponseWaitTime apply
                // to the next command.
                this.tmr.Interval = this.SerialResponseWaitTime;
                this.tmr.Enabled = true;

                // With a one-byte expectation this exits on the first byte, so bytes that follow
                // it may not be read yet.
                do{}
                while (this.tmr.Enabled && (selectedPort.BytesToRead < expectedReturn.Length));


                // Holds every byte buffered now, possibly more than one.
                serialReturn = new byte[selectedPort.BytesToRead];
                selectedPort.Read(serialReturn, 0, serialReturn.Length);

                if (selectedPort.IsOpen){
                    selectedPort.Close();
                }
                selectedPort.Dispose();
                selectedPort = null;
                return serialReturn;
            }
            // An exception after Open must not leave the port open for the next call.
            catch{ if (selectedPort != null) selectedPort.Dispose(); }
            return serialReturn;
        }
        /// <summary>
        /// Stops the timer, which releases the wait loop.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            this.tmr.Enabled = false;
        }
    }
    /// <summary>
    /// Recognizes a light when it echoes the five-byte RED_OFF probe exactly, and allows it a
    /// longer default wait.
    /// </summary>
    public class ClassM4Blight
    {
        private string mCommPort = "";
        private int mBaud = 9600;
        private System.IO.Ports.Parity mParity = System.IO.Ports.Parity.None;
        private int mDataBits = 8;
        private System.IO.Ports.StopBits mStopBits = System.IO.Ports.StopBits.One;
        /// <summary>
        /// Twice the other classes' wait; FindDevices over 3 silent ports takes about 6 s.
        /// </summary>
        private int mSerialResponseWaitTime = 2000;

        public enum Colors {
            Red = 1,
            Green = 2,
            Blue = 3,
            Yellow = 4,
            Cyan = 5,
            Purple = 6,
        }

        public enum State {
            Off = 0,
            On = 1,
        }

        private string success = "0";
        private string failure = "1";

        // Signal protocols
        public const Int32 START = 0xFF;
        public const Int32 COLOR_CMD = 0x01;
        public const Int32 RESERVED = 0x01;
        public const Int32 FLASH_CMD = 0x01;
        public const Int32 END = 0xAA;

        /// <summary>
        /// Same byte values as RED_OFF below.
        /// </summary>
        public byte[] DATA_PACKET = { START, COLOR_CMD, RESERVED, FLASH_CMD, END };

        /// <summary>
        /// Two ordered name lists, each starting with "Off", of 5 and 8 entries.
        /// </summary>
        public string[] ComboColorsM4B = {"Off", "Red", "Yellow", "Green", "Blue"};
        public string[] ComboColorsM4T = {"Off", "Green", "Blue", "Red", "Cyan", "Yellow", "Magenta", "White"};

        /// <summary>
        /// RED_ON and RED_OFF are five-byte frames; the tables after them are four bytes long.
        /// </summary>
        public byte[] RED_ON  = { START, 0x04, 0x01, 0x01, END };
        public byte[] RED_OFF = { START, 0x01, 0x01, 0x01, END };
        public byte[] GREEN_ON = { 0xA0, 0x02, 0x01, 0xA3 };
        public byte[] GREEN_FLASH = { 0xA0, 0x02, 0x01, 0xB4 };
        public byte[] GREEN_OFF = { 0xA0, 0x02, 0x00, 0xA2 };
        public byte[] YELLOW_ON = { 0xA0, 0x03, 0x01, 0xA4 };
        public byte[] YELLOW_FLASH = { 0xA0, 0x03, 0x01, 0xB5 };
        public byte[] YELLOW_OFF = { 0xA0, 0x03, 0x00, 0xA3 };
        public byte[] BLUE_ON = { 0xA0, 0x05, 0x01, 0xA6 };
        public byte[] BLUE_FLASH = { 0xA0, 0x05, 0x01, 0xB7 };
        public byte[] BLUE_OFF = { 0xA0, 0x05, 0x00, 0xA5 };
        public byte[] WHITE_ON = { 0xA0, 0x06, 0x01, 0xA7 };
        public byte[] WHITE_FLASH = { 0xA0, 0x06, 0x01, 0xB8 };
        public byte[] WHITE_OFF = { 0xA0, 0x06, 0x00, 0xA6 };
        public byte[] BUZZER_LOUD = { 0xA0, 0x04, 0x01, 0xA5 };
        public byte[] BUZZER_LOUD_FLASH = { 0xA0, 0x04, 0x01, 0xB6 };
        public byte[] BUZZER_SOFT = { 0xA0, 0x04, 0x01, 0xC7 };
        public byte[] BUZZER_SOFT_FLASH = { 0xA0, 0x04, 0x01, 0xD8 };
        public byte[] BUZZER_OFF = { 0xA0, 0x04, 0x00, 0xA4 };

        /// <summary>
        /// Shared per instance; SendSerial arms it and OnTimedEvent disarms it.
        /// </summary>
        private System.Timers.Timer tmr = new System.Timers.Timer();

        /// <summary>
        /// Overwrites CommPort with each port in turn, so it holds the last probed port afterwards.
        /// </summary>
        public string[] FindDevices()
        {
            string[] arrayPorts = SerialPort.GetPortNames();
            string[] arrayValidatedPorts = new string[arrayPorts.Length];
            int _validPortCount = 0;

            foreach (var _port in arrayPorts) {
                this.CommPort = _port;
                // CommPort keeps its old value for a port gone since GetPortNames, so skip that port.
                if (this.CommPort != _port) { continue; }
                byte[] response = SendCommand(this.RED_OFF);

                if ((response != null) && (response.Length > 0)) {
                    // Needs the reply to equal RED_OFF byte for byte, so exactly five matching
                    // bytes.
                    if (response.SequenceEqual(this.RED_OFF)) {
                        arrayValidatedPorts[_validPortCount] = _port;
                        _validPortCount++;
                    }
                }
            }
            // resize the return value to ensure no null elements
            Array.Resize<string>(ref arrayValidatedPorts, _validPortCount);

            return arrayValidatedPorts;
        }
        public byte[] SendCommand(byte[] command)
        {
            // Five placeholder bytes: SendSerial waits for five reply bytes and ignores these
            // values.
            byte[] returnBytesExpected = { 0x00, 0x00, 0x00, 0x00, 0x00 };
            return SendSerial(this.CommPort, command, command.Length, returnBytesExpected);
        }
        /// <summary>
        /// Ignores names the system does not list, keeping the previous one.
        /// </summary>
        public string CommPort
        {
            get { return mCommPort; }
            set
            {

                foreach (string _eachCommPort in System.IO.Ports.SerialPort.GetPortNames())
                {
                    if (_eachCommPort == value)
                    {
                        mCommPort = value;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Rates outside the list are ignored.
        /// </summary>
        public int Baud
        {
            get { return mBaud; }
            set
            {
                switch (value)
                {
                    case 300:
                    case 600:
                    case 1200:
                    case 2400:
                    case 4800:
                    case 9600:
                    case 14400:
                    case 19200:
                    case 28800:
                    case 38400:
                    case 57600:
                    case 115200:
                        mBaud = value;
                        break;
                }
            }
        }
        /// <summary>
        /// Unknown text falls back to None; null throws on ToUpper.
        /// </summary>
        public string Parity
        {
            get { return System.Convert.ToString(this.mParity); }
            set{
                switch (value.ToUpper())
                {
                    case "EVEN":
                        this.mParity = System.IO.Ports.Parity.Even;
                        break;
                    case "MARK":
                        this.mParity = System.IO.Ports.Parity.Mark;
                        break;
                    case "NONE":
                        this.mParity = System.IO.Ports.Parity.None;
                        break;
                    case "ODD":
                        this.mParity = System.IO.Ports.Parity.Odd;
                        break;
                    case "SPACE":
                        this.mParity = System.IO.Ports.Parity.Space;
                        break;
                    default:
                        this.mParity = System.IO.Ports.Parity.None;
                        break;

                }
            }
        }
        /// <summary>
        /// Only 5 to 9 are stored.
        /// </summary>
        public int DataBits
        {
            get { return mDataBits; }
            set
            {
                if ((value == 5) || (value == 6) || (value == 7) || (value == 8) || (value == 9))
                {
                    this.mDataBits = value;
                }
            }
        }
        /// <summary>
        /// Unknown text resets to One.
        /// </summary>
        public string StopBits
        {
            get { return System.Convert.ToString(this.mStopBits); }
            set{
                switch (value.ToUpper()){
                    case "NONE":
                        this.mStopBits = System.IO.Ports.StopBits.None;
                        break;
                    case "ONE":
                        this.mStopBits = System.IO.Ports.StopBits.One;
                        break;
                    case "ONEPOINTFIVE":
                        this.mStopBits = System.IO.Ports.StopBits.OnePointFive;
                        break;
                    case "TWO":
                        this.mStopBits = System.IO.Ports.StopBits.Two;
                        break;
                    default:
                        this.mStopBits = System.IO.Ports.StopBits.One;
                        break;
                }
            }
        }
        /// <summary>
        /// Must stay above zero for the timer's Interval to accept it.
        /// </summary>
        public int SerialResponseWaitTime
        {
            get { return mSerialResponseWaitTime; }
            set { this.mSerialResponseWaitTime = value; }
        }

        /// <summary>
        /// Same sequence as the other SendSerial methods: null on an exception, otherwise whatever
        /// bytes arrived before the wait ended.
        /// </summary>
        private byte[] SendSerial(string commPort, byte[] buffer, int byteCount, byte[] expectedReturn)
        {
            // default return value
            byte[] serialReturn = null;
            System.IO.Ports.SerialPort selectedPort = null;

            try
            {
                selectedPort = new System.IO.Ports.SerialPort(commPort);

                selectedPort.BaudRate = this.Baud;
                selectedPort.DataBits = this.DataBits;
                selectedPort.StopBits = this.mStopBits;
                selectedPort.Parity = this.mParity;

                if (!selectedPort.IsOpen)
                {
                    selectedPort.Open();
                }

                // Clears stale input before writing so only the reply to this write is counted.
                selectedPort.DiscardInBuffer();
                selectedPort.Write(buffer, 0, byteCount);

                // setup a delay, with one handler however many sends this instance makes
                this.tmr.Elapsed -= new ElapsedEventHandler(OnTimedEvent);
                this.tmr.Elapsed += new ElapsedEventHandler(OnTimedEvent);
                this.tmr.Interval = this.SerialResponseWaitTime;
                this.tmr.Enabled = true;

                // Waits for five bytes or the 2000 ms default, e.g. a 3-byte partial reply is
                // returned after the timeout and fails the echo check.
                do{}
                while (this.tmr.Enabled && (selectedPort.BytesToRead < expectedReturn.Length));


                // Reads everything buffered at this point.
                serialReturn = new byte[selectedPort.BytesToRead];
                selectedPort.Read(serialReturn, 0, serialReturn.Length);

                if (selectedPort.IsOpen){
                    selectedPort.Close();
                }
                selectedPort.Dispose();
                selectedPort = null;
                return serialReturn;
            }
            // An exception after Open must not leave the port open for the next call.
            catch{ if (selectedPort != null) selectedPort.Dispose(); }
            return serialReturn;
        }
        /// <summary>
        /// Disarms the shared timer, ending the wait loop.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            this.tmr.Enabled = false;
        }
    }
}
