using System;
using System.IO.Ports;

namespace LibUSBlight
{
    // Base class for serial-port connected status lights. Subclasses fill in
    // ProbeCommand with a device-specific idle command and may override
    // ResponseLength / IsSuccessResponse for devices whose reply doesn't match
    // the command length. Connection settings and I/O are shared by everything.
    public abstract class SerialLightBase
    {
        /// <summary>
        /// Built on every read by subclasses that construct frames, so each probe gets a fresh
        /// array.
        /// </summary>
        protected abstract byte[] ProbeCommand { get; }

        /// <summary>
        /// Length of reply to read after sending a command. Default is the command
        /// length, which is right for devices that echo. Override for fixed-size
        /// replies that don't match a single command.
        /// </summary>
        protected virtual int ResponseLength(byte[] command)
        {
            return command.Length;
        }

        /// <summary>
        /// Default: device must echo the command back verbatim.
        /// Override to use a fixed status byte or any other reply format.
        /// </summary>
        protected virtual bool IsSuccessResponse(byte[] command, byte[] response)
        {
            return response != null && System.Linq.Enumerable.SequenceEqual(response, command);
        }

        /// <summary>
        /// Enumerate available serial ports, send the device's probe command to
        /// each, and return the ones that answer. An empty array means no
        /// compatible device was found (either no ports or none responded).
        /// </summary>
        public string[] FindDevices()
        {
            // Each port is probed in turn. Every probe is a full open, write, read and close, so a
            // silent port costs up to SerialResponseWaitTime per read and write.
            string[] allPorts = SerialPort.GetPortNames();
            string[] found = new string[allPorts.Length];
            int count = 0;

            foreach (string port in allPorts)
            {
                // CommPort keeps its old value if this port vanished since enumeration, so such a
                // port is skipped rather than probed through the previous one.
                CommPort = port;
                if (CommPort != port)
                {
                    continue;
                }
                byte[] probeCommand = ProbeCommand;
                byte[] response = SendCommand(probeCommand);
                if (IsSuccessResponse(probeCommand, response))
                {
                    found[count++] = port;
                }
            }

            // Trims the array to the ports that answered; with none it becomes empty, never null.
            System.Array.Resize(ref found, count);
            return found;
        }

        /// <summary>
        /// Opens the configured port, writes the command, reads the device's reply,
        /// and closes the port. Returns the reply bytes (the device's success status
        /// or an echo, depending on the device's reply format), or null on failure.
        /// </summary>
        public byte[] SendCommand(byte[] command)
        {
            if (command == null || command.Length == 0)
            {
                return null;
            }

            // Returns null for a null or empty command, an unset port, any I/O error, or no reply
            // bytes.
            return SendSerial(CommPort, command, ResponseLength(command));
        }

        private string mCommPort = "";
        public string CommPort
        {
            get { return mCommPort; }
            set
            {
                // Names not currently present are ignored silently, and CommPort keeps its
                // previous value.
                foreach (string item in SerialPort.GetPortNames())
                {
                    if (item == value)
                    {
                        mCommPort = value;
                        break;
                    }
                }
            }
        }

        private int mBaud = 9600;
        public int Baud
        {
            get { return mBaud; }
            set
            {
                // Only the standard rates listed are accepted; any other value leaves the baud
                // rate unchanged.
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
                    default:
                        break;
                }
            }
        }

        private Parity mParity;
        public string Parity
        {
            get { return Convert.ToString(mParity); }
            set
            {
                // Any unrecognised text falls back to None. A null value throws here.
                switch (value.ToUpper())
                {
                    case "EVEN": mParity = System.IO.Ports.Parity.Even; break;
                    case "MARK": mParity = System.IO.Ports.Parity.Mark; break;
                    case "ODD": mParity = System.IO.Ports.Parity.Odd; break;
                    case "SPACE": mParity = System.IO.Ports.Parity.Space; break;
                    default: mParity = System.IO.Ports.Parity.None; break;
                }
            }
        }

        private int mDataBits = 8;
        public int DataBits
        {
            get { return mDataBits; }
            set
            {
                // Values outside 5 to 9 are ignored.
                if (value >= 5 && value <= 9)
                    mDataBits = value;
            }
        }

        private StopBits mStopBits = System.IO.Ports.StopBits.One;
        public string StopBits
        {
            get { return Convert.ToString(mStopBits); }
            set
            {
                // Unrecognised text means One. Setting "None" is accepted here but SerialPort
                // rejects it, so SendSerial then returns null.
                switch (value.ToUpper())
                {
                    case "NONE": mStopBits = System.IO.Ports.StopBits.None; break;
                    case "ONEPOINTFIVE": mStopBits = System.IO.Ports.StopBits.OnePointFive; break;
                    case "TWO": mStopBits = System.IO.Ports.StopBits.Two; break;
                    default: mStopBits = System.IO.Ports.StopBits.One; break;
                }
            }
        }

        private int mSerialResponseWaitTime = 1000;
        public int SerialResponseWaitTime
        {
            get { return mSerialResponseWaitTime; }
            // Used as both the read and write timeout, in milliseconds.
            set { mSerialResponseWaitTime = value; }
        }

        private byte[] SendSerial(string commPort, byte[] buffer, int expectedLength)
        {
            if (string.IsNullOrEmpty(commPort))
            {
                return null;
            }

            try
            {
                // The using block closes the port on every path, so the port is free again for the
                // next probe or command.
                using (SerialPort sp = new SerialPort(commPort))
                {
                    sp.BaudRate = Baud;
                    sp.DataBits = DataBits;
                    sp.StopBits = mStopBits;
                    sp.Parity = mParity;
                    sp.ReadTimeout = SerialResponseWaitTime;
                    sp.WriteTimeout = SerialResponseWaitTime;
                    sp.Open();

                    // clear any stale bytes so the read loop below only sees
                    // what the device sends back after our write.
                    sp.DiscardInBuffer();
                    sp.Write(buffer, 0, buffer.Length);
                    return ReadReply(sp, expectedLength);
                }
            }
            catch (Exception)
            {
                // Any open, configure or write failure, such as a port in use, reads as no reply.
                return null;
            }
        }

        // Read up to expectedLength bytes. A single sp.Read() may return fewer
        // bytes than requested (e.g. 1 of 4), so we loop until we have the
        // full expected length or hit the read timeout. Returns null if no
        // bytes arrived at all, otherwise a byte array sized to what was read.
        private byte[] ReadReply(SerialPort sp, int expectedLength)
        {
            // expectedLength must be positive; with 0 the loop never runs and null is returned.
            byte[] reply = new byte[expectedLength];
            int totalRead = 0;

            try
            {
                while (totalRead < expectedLength)
                {
                    int n = sp.Read(reply, totalRead, expectedLength - totalRead);
                    if (n <= 0)
                    {
                        break;
                    }
                    totalRead += n;
                }
            }
            catch (TimeoutException)
            {
                // ReadTimeout fired before we got expectedLength bytes; use
                // whatever we have.
            }

            if (totalRead == 0)
            {
                return null;
            }

            // A short reply, for example 1 of 4 bytes, comes back shortened rather than padded.
            // Echo checks then fail on length.
            System.Array.Resize(ref reply, totalRead);
            return reply;
        }
    }
}
