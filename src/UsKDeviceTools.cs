/*
 * Finds the machine's network identity. UsK_Get_Mac takes one snapshot of the non-loopback
 * interfaces and picks a default one. Each public GetDefault_Device method passes that snapshot to
 * private helpers that format MAC addresses and collect IPv4 addresses. Each helper fills its own
 * fresh result, so GetDefault_Device merges them by copying ip and lip onto the MAC result.
 * UsK_Get_CPU_ID stands apart and reads a machine identifier on non-Windows platforms.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using System.Runtime.InteropServices;

namespace RallaNex.BrateBex
{
	/// <summary>
	/// Device related features
	/// </summary>
	public class UsKDeviceTools
	{
		/// <summary>
		/// MAC and IP
		/// </summary>
		/// <returns></returns>
		public static UsK_Get_Default_Device GetDefault_Device()
		{
			var r = new UsK_Get_Default_Device();
			var mh = UsK_Get_Mac();
			r = UsK_Get_Default_Device_Mac(mh);
			var r_ip = UsK_Get_Default_Device_IP(mh);
			r.ip = r_ip.ip;
			r.lip = r_ip.lip;
			return r;
		}
		/// <summary>
		/// Only MAC
		/// </summary>
		/// <returns></returns>
		public static UsK_Get_Default_Device GetDefault_Device_Mac()
		{
			var r = new UsK_Get_Default_Device();
			var mh = UsK_Get_Mac();
			r = UsK_Get_Default_Device_Mac(mh);
			return r;
		}
		/// <summary>
		/// Only IP
		/// </summary>
		/// <returns></returns>
		public static UsK_Get_Default_Device GetDefault_Device_IP()
		{
			var r = new UsK_Get_Default_Device();
			var mh = UsK_Get_Mac();

			r = UsK_Get_Default_Device_IP(mh);

			return r;
		}
		/// <summary>
		/// Only MAC
		/// </summary>
		/// <returns></returns>
		private static UsK_Get_Default_Device UsK_Get_Default_Device_Mac(UsK_I_MacInfo mh)
		{
			var r = new UsK_Get_Default_Device();


			r.all = mh.all;
			if (mh.def != null)
			{
				r.mac = UsK_P_Get_MAC_True(mh.def.GetPhysicalAddress().GetAddressBytes());
			}
			if (mh.all != null)
			{

				foreach (var item in mh.all)
				{
					var lmac = UsK_P_Get_MAC_True(item.GetPhysicalAddress().GetAddressBytes());
					// Interfaces without a physical address produce an empty string and are left
					// out of lmac, while down interfaces that have an address are still listed.
					if (!string.IsNullOrEmpty(lmac))
					{
						r.lmac.Add(lmac);

					}

				}
			}
			return r;
		}
		/// <summary>
		/// GET MAC
		/// </summary>
		/// <param name="address"></param>
		/// <returns></returns>
		public static string UsK_P_Get_MAC_True(byte[] address)
		{
			// Formats each byte as two uppercase hex digits joined by hyphens, e.g. {0x00, 0x1A,
			// 0x2B} gives "00-1A-2B"; an empty array gives an empty string.
			var result = "";
			for (var index = 0; index < address.Length; index++)
			{
				result += address[index].ToString("X2");
				if (index != address.Length - 1) {
					result += "-";
				}
			}
			return result;
		}
		/// <summary>
		/// Only IP
		/// </summary>
		/// <returns></returns>
		private static UsK_Get_Default_Device UsK_Get_Default_Device_IP(UsK_I_MacInfo mh)
		{
			var r = new UsK_Get_Default_Device();

			if (mh.def != null)
			{
				var r0 = UsK_Get_IP(mh.def);
				if (r0.Count > 0)
				{
					r.ip = r0[0];
				}
			}
			if (mh.all != null)
			{
				// lip gathers IPv4 addresses from every non-loopback interface, including the
				// default one and interfaces that are not Up.
				foreach (var item in mh.all)
				{
					var r0 = UsK_Get_IP(item);
					foreach (var item0 in r0)
					{
						r.lip.Add(item0);
					}
				}
			}

			return r;
		}
		/// <summary>
		/// Only IP
		/// </summary>
		/// <returns></returns>
		private static List<string> UsK_Get_IP(NetworkInterface n)
		{

			var n0 = n;
			var r = new List<string>();
			if (n0 != null)
			{
				var ipProperties = n0.GetIPProperties();
				var ipv4Addresses = ipProperties.UnicastAddresses
					.Where(ip => ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
					.Select(ip => ip.Address)
					.ToList();

				foreach (var item in ipv4Addresses)
				{
					var ipv4 = item.ToString();
					if (ipv4 != "127.0.0.1")
					{

						r.Add(ipv4);
					}

				}
			}
			return r;

		}
		/// <summary>
		/// CPU ID
		/// </summary>
		/// <returns></returns>
		public static string UsK_Get_CPU_ID()
		{
			var result = "";
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{

			}
			else
			{
				// Linux Macの場合
				var cmd = @"cat /etc/machine-id";

				// Reads /etc/machine-id through a shell helper, then strips surrounding whitespace
				// and trailing line endings.
				result = UsKExten.String_Linux_Bash(cmd, 1500);
				result = result.Trim();
				result = result.TrimEnd('\r', '\n');

			}

			return result;
		}
		/// <summary>
		/// MAC and IP
		/// </summary>
		/// <returns></returns>
		public static UsK_I_MacInfo UsK_Get_Mac()
		{
			var r = new UsK_I_MacInfo();

			try
			{

				// all keeps every non-loopback interface whatever its status, while r_un also
				// requires Up and is used only to choose the default.
				r.all = NetworkInterface.GetAllNetworkInterfaces().ToList();
				r.all = r.all.FindAll(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
				var r_un = r.all.FindAll(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up);


				var r_memo_all = new Dictionary<string/* Description */, bool/* 無効フラグ */>();
				foreach (var item in r_un)
				{
					if (!r_memo_all.ContainsKey(item.Description))
					{
						r_memo_all.Add(item.Description, false);


					}
				}
				// 不要な値達
				var r_no = new List<string>() { "Virtual", "Docker", "VirtualBox", "Parallels", "Hyper-V", "VMware", "VPN" };
				foreach (var item in r_no)
				{
					foreach (var item0 in r_memo_all)
					{
						// Case-sensitive substring match, e.g. "Hyper-V Virtual Ethernet Adapter"
						// is flagged by both "Virtual" and "Hyper-V", while "Intel Ethernet" stays
						// unflagged.
						if (item0.Key.IndexOf(item) >= 0)
						{
							r_memo_all[item0.Key] = true;
						}
					}

				}
				//次のものを使用する
				var r_pareent = "";
				// Takes the first unflagged description the dictionary yields; if all are flagged,
				// the name stays empty and def stays null.
				foreach (var item in r_memo_all)
				{
					if (!item.Value)
					{

						r_pareent = item.Key;
						break;
					}
				}
				if (!string.IsNullOrEmpty(r_pareent))
				{
					foreach (var item in r.all)
					{
						// Contains is a substring test over all, so an interface whose description
						// merely includes the chosen name can match first.
						if (item.Description.Contains(r_pareent))
						{
							r.def = item;
							break;
						}

					}
				}

			}
			catch (Exception)
			{

			}
			// Any exception during enumeration is swallowed, so callers get whatever was set
			// before it, possibly with all and def still null.
			return r;
		}

		public class UsK_I_MacInfo
		{
			public NetworkInterface def { get; set; }
			public List< NetworkInterface> all { get; set; }

		}
	}
}
