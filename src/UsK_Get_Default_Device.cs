/*
 * Holds network adapter details as plain settable properties; nothing in this class fills them in.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace RallaNex.BrateBex
{
    public class UsK_Get_Default_Device
    {
        public string ip { get; set; }
        public string mac { get; set; }
        public List<string> lmac { get; set; }
        public List<string> lip { get; set; }
        public List<NetworkInterface> all { get; set; }

        /// <summary>
        /// Only the two string lists start empty; ip, mac and all stay null until assigned.
        /// </summary>
        public UsK_Get_Default_Device()
        {
            lmac = new List<string>();
            lip = new List<string>();
        }
    }

}
