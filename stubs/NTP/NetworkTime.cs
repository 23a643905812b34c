// Stand-in for the NTP helper library (NetworkTime): an SNTP query to a host setting; when it fails the
// machine clock is used.
using System;
using System.Net.Sockets;
using UnityEngine;

namespace NTP
{
    public class NetworkTime
    {
        static readonly NetworkTime instance = new NetworkTime();

        /// <summary>The time server asked (a host setting).</summary>
        public static string Host = "pool.ntp.org";

        readonly object gate = new object();
        TimeSpan offset;
        bool initialized;

        public static NetworkTime GetInstance()
        {
            return instance;
        }

        /// <summary>Asks Host for the time and keeps the offset of the server's clock to this machine's.</summary>
        public void InitTime()
        {
            TimeSpan found = TimeSpan.Zero;
            try
            {
                byte[] packet = new byte[48];
                packet[0] = 0x1B;
                using (UdpClient udp = new UdpClient())
                {
                    udp.Client.SendTimeout = 1000;
                    udp.Client.ReceiveTimeout = 1000;
                    udp.Connect(Host, 123);
                    udp.Send(packet, packet.Length);
                    System.Net.IPEndPoint from = null;
                    byte[] answer = udp.Receive(ref from);
                    if (answer.Length < 48)
                    {
                        throw new Exception("short answer");
                    }
                    // Transmit timestamp: seconds and fraction since 1900-01-01 UTC, big-endian.
                    ulong seconds = (ulong)answer[40] << 24 | (ulong)answer[41] << 16 | (ulong)answer[42] << 8 | answer[43];
                    ulong fraction = (ulong)answer[44] << 24 | (ulong)answer[45] << 16 | (ulong)answer[46] << 8 | answer[47];
                    double milliseconds = seconds * 1000.0 + fraction * 1000.0 / 0x100000000L;
                    DateTime server = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds);
                    found = server - DateTime.UtcNow;
                }
            }
            catch (Exception e)
            {
                Debug.Log("[NTP] " + Host + " did not answer (" + e.Message + "): fell back to the machine clock");
                found = TimeSpan.Zero;
            }
            lock (gate)
            {
                offset = found;
                initialized = true;
            }
        }

        public DateTime GetCurrentTime()
        {
            bool ready;
            lock (gate)
            {
                ready = initialized;
            }
            if (!ready)
            {
                InitTime();
            }
            lock (gate)
            {
                return DateTime.Now + offset;
            }
        }

        public string GetDay(int offsetDays)
        {
            return GetCurrentTime().AddDays(offsetDays).ToString("yyyy-MM-dd");
        }
    }
}
