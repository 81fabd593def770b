/*
 * Gathers helpers for the commander app: a running-sum checksum, hex and character conversions, an
 * array swap, a delay that keeps pumping messages, and the assembly version. The checksum methods
 * share the value field, so Reset must come before each new sum.
 */
using System;
using System.Text;

namespace StackLightCommander
{
    class Utils
    {
        int value = 0;
        //add argument
        public void Add(int value)
        {
            this.value += value;
        }

        public void Add(byte[] data)
        {
            if (data == null) { 
                return;
            }

            for (int i = 0; i < data.Length; i++)
            {
                Add(data[i]);
            }

        }

        public void Reset()
        {
            this.value = 0;
        }

        /// <summary>
        /// Masks the sum to its low byte in place and returns its complement to 0xFF; for bytes 1,
        /// 2, 3 the sum is 6 and the result is 249.
        /// </summary>
        public byte Generate()
        {
            this.value = this.value & 0xFF;
            return (byte)(0xFF - this.value);
        }

        public bool Validate()
        {
            // True only when the low byte is 0xFF, as after adding 1, 2, 3 and then the 249 that
            // Generate gave for them.
            this.value = this.value & 0xFF;
            return this.value == 0xFF;
        }

        //conv byte array to string
        public string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        //conv byte array to hex string
        public string ByteArrayToASCIIstring(byte[] ba)
        {
            // Builds the same lowercase two-digit hex text as ByteArrayToString; bytes are not
            // read as characters.
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        //convert string to ASCII byte Array
        public byte[] StringToASCIIarray(string str)
        {
            byte[] words = new byte[str.Length];
            int i = 0;
            foreach (char c in str)
            {
                // The cast keeps only the low 8 bits, so a char above 255 such as U+20AC becomes
                // 0xAC.
                words[i] = (byte)c;
                i++;
            }
            return words;
        }

        public string[] SwapArrayElement(string[] ports, int firstElement, int secondElement)
        {
            string tempStr = ports[firstElement];
            ports[firstElement] = ports[secondElement];
            ports[secondElement] = tempStr;
            return ports;
        }

        System.Timers.Timer delayTimer;
        public void msDelay(uint milliseconds)
        {
            // A zero interval makes the Timer constructor throw.
            this.delayTimer = new System.Timers.Timer(milliseconds);
            this.delayTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimerExpire);
            this.delayTimer.Enabled = true;

            // Spins, pumping Windows Forms messages, until OnTimerExpire disables the timer.
            while (this.delayTimer.Enabled)
            {
                System.Windows.Forms.Application.DoEvents();
            }
        }

        private void OnTimerExpire(object source, System.Timers.ElapsedEventArgs e)
        {
            this.delayTimer.Enabled = false;
        }

        public string GetAppVersion()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
