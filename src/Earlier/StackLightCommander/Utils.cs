/*
 * Holds a running byte sum that Generate turns into a one-byte complement checksum and Validate
 * checks; Reset must clear the sum between messages because Generate and Validate leave it in
 * place. The other members are independent helpers for hex text, char-to-byte conversion, array
 * swaps, a message-pumping delay and the assembly version.
 */
using System;
using System.Timers;
using System.Windows.Forms;

namespace StackLightCommander
{
    class Utils
    {
        /// <summary>
        /// Unmasked int sum; only Generate and Validate reduce it to its low 8 bits, and they store
        /// the result back.
        /// </summary>
        int value = 0;
        System.Timers.Timer delayTimer;

        // *** accepts any data size (int-wise)
        public void Add(int value)
        {
            this.value += value;
        }
        public void Add(byte[] data)
        {
            if (data == null) {
                return;
            }
            // add all 
            for (int i = 0; i < data.Length; i++) {
                this.Add(data[i]);
            }
        }
        public void Reset()
        {
            this.value = 0;
        }
        /// <summary>
        /// Example: after Add(0x10) and Add(0x20) the sum is 0x30, so this returns 0xFF - 0x30 =
        /// 0xCF.
        /// </summary>
        public byte Generate()
        {
            // mask to 8-binary
            this.value &= 0xFF;
            // 1's complement
            return (byte)(0xFF - this.value);
        }
        /// <summary>
        /// True when the low byte of the sum is 0xFF, e.g. data 0x10, 0x20 plus checksum 0xCF adds
        /// to 0xFF.
        /// </summary>
        public bool Validate()
        {
            // mask to 8-binary
            this.value &= 0xFF;
            // validate
            return (this.value == 0xFF);
        }
        /// <summary>
        /// Each byte becomes two lowercase hex digits, e.g. {0x0A, 0xFF} gives "0aff".
        /// </summary>
        public string ByteArrayToString(byte[] ba)
        {
            var hex = new System.Text.StringBuilder(ba.Length * 2);
            foreach (byte b in ba) {
                hex.AppendFormat("{0:x2}", b);
            }

            return hex.ToString();
        }
        public string ByteArrayToASCIIstring(byte[] ba)
        {
            var hex = new System.Text.StringBuilder(ba.Length * 2);
            foreach (byte b in ba) {
                hex.AppendFormat("{0:x2}", b);
            }

            return hex.ToString();
        }
        /// <summary>
        /// One byte per char from its code, e.g. "AB" gives {65, 66}.
        /// </summary>
        public byte[] StringToASCIIarray(string str)
        {
            byte[] strBytes = new byte[str.Length];
            int index = 0;
            foreach (char _eachChar in str) {
                strBytes[index] = (byte)_eachChar;
                index++;
            }
            return strBytes;
        }
        /// <summary>
        /// Swaps inside the caller's array and returns that same array.
        /// </summary>
        public string[] SwapArrayElement(string[] ports, int firstElement, int secondElement)
        {
            string tempStr = ports[firstElement];
            ports[firstElement] = ports[secondElement];
            ports[secondElement] = tempStr;
            return ports;
        }
        /// <summary>
        /// Keeps the UI thread pumping messages until the timer's Elapsed handler clears Enabled,
        /// so the wait lasts about the given milliseconds.
        /// </summary>
        public void msDelay(uint milliseconds)
        {
            delayTimer = new System.Timers.Timer(milliseconds);
            delayTimer.Elapsed += OnTimerExpire;
            delayTimer.Enabled = true;
            while (delayTimer.Enabled) { Application.DoEvents(); }
        }
        private void OnTimerExpire(Object source, ElapsedEventArgs e)
        {
            delayTimer.Enabled = false;
        }
        public string GetAppVersion()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
