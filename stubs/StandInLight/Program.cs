// Stand-in for one attached stack light (no device is rebuilt here). It plays one model, named
// as its argument (usb, os or m4b), on its stdin and stdout, which socat serves on a pseudo-
// terminal, and answers each frame of that model as the light does:
//   usb: A0 channel 0|1 last      -> echoes the frame
//   os:  7E command item state EF -> 00 for command AA (colour) or BB (buzzer), else 01
//   m4b: FF light 1-8 buzzer 1-2 flash 1-4 AA -> echoes the frame
// Bytes that make no frame of its model get no answer. Each frame taken is printed on stderr.
using System;
using System.Collections.Generic;
using System.IO;

namespace StandInLight
{
    static class Program
    {
        static int Main(string[] args)
        {
            string model = args.Length > 0 ? args[0] : "";
            int length = model == "usb" ? 4 : 5;
            if (model != "usb" && model != "os" && model != "m4b")
            {
                Console.Error.WriteLine("usage: StandInLight usb|os|m4b");
                return 2;
            }

            Stream input = Console.OpenStandardInput();
            Stream output = Console.OpenStandardOutput();
            List<byte> pending = new List<byte>();
            int b;
            while ((b = input.ReadByte()) >= 0)
            {
                pending.Add((byte)b);
                while (pending.Count > 0 && !Fits(model, pending))
                {
                    pending.RemoveAt(0);
                }
                if (pending.Count < length)
                {
                    continue;
                }

                byte[] frame = pending.ToArray();
                pending.Clear();
                byte[] reply = model != "os" ? frame : new byte[] { (byte)(frame[1] == 0xAA || frame[1] == 0xBB ? 0x00 : 0x01) };
                Console.Error.WriteLine("{0} light took {1}, answers {2}", model, BitConverter.ToString(frame), BitConverter.ToString(reply));
                output.Write(reply, 0, reply.Length);
                output.Flush();
            }
            return 0;
        }

        // True while the bytes so far can still begin a frame of the model.
        static bool Fits(string model, List<byte> f)
        {
            for (int i = 0; i < f.Count; i++)
            {
                byte v = f[i];
                bool ok;
                if (model == "usb")
                    ok = i == 0 ? v == 0xA0 : i != 2 || v <= 1;
                else if (model == "os")
                    ok = i == 0 ? v == 0x7E : i != 4 || v == 0xEF;
                else
                    ok = i == 0 ? v == 0xFF : i == 1 ? v >= 1 && v <= 8 : i == 2 ? v >= 1 && v <= 2 : i == 3 ? v >= 1 && v <= 4 : v == 0xAA;
                if (!ok)
                    return false;
            }
            return true;
        }
    }
}
