/*
 * Keeps per-user settings as named values under one HKEY_CURRENT_USER key, and each property opens
 * the key for a single read or write and then closes it. Getters return a default when a value is
 * unset: an empty string for the text settings, 0 for SecurityMode, and a fixed true or false for
 * each tick.
 */
using System;
using Microsoft.Win32;

namespace SQLSurfer
{
	/// <summary>
	/// Settings kept in the registry under HKEY_CURRENT_USER\Software\SQLSurfer
	/// </summary>
	public class AppRegistry
	{
		private static object GetValue(string name, object unset)
		{
			// CreateSubKey opens the key and creates it if it is missing, so a first read works on
			// a new profile and simply gets the default.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\SQLSurfer"))
			{
				return key.GetValue(name, unset);
			}
		}

		private static void SetValue(string name, object value)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\SQLSurfer"))
			{
				key.SetValue(name, value);
			}
		}

		public static string ServerName
		{
			get{ return (string)GetValue("ServerName", ""); }
			set{ SetValue("ServerName", value); }
		}

		public static string DatabaseName
		{
			get{ return (string)GetValue("DatabaseName", ""); }
			set{ SetValue("DatabaseName", value); }
		}

		public static string DBPassword
		{
			get{ return (string)GetValue("DBPassword", ""); }
			set{ SetValue("DBPassword", value); }
		}

		public static string ProjectPath
		{
			get{ return (string)GetValue("ProjectPath", ""); }
			set{ SetValue("ProjectPath", value); }
		}

		public static string WindowsLocation
		{
			get{ return (string)GetValue("WindowsLocation", ""); }
			set{ SetValue("WindowsLocation", value); }
		}

		/// <summary>
		/// 0 is Windows integrated security, any other value the sa login
		/// </summary>
		public static int SecurityMode
		{
			// Convert.ToInt32 copes with the stored value whether the registry returns an int or
			// text.
			get{ return Convert.ToInt32(GetValue("SecurityMode", 0)); }
			set{ SetValue("SecurityMode", value); }
		}

		// Unset ticks start as frmSearch's designer has them.
		public static bool DatabaseChecked
		{
			get{ return Convert.ToBoolean(GetValue("DatabaseChecked", true)); }
			// The tick is stored as the text True or False, which Convert.ToBoolean parses back;
			// it also accepts the bool default.
			set{ SetValue("DatabaseChecked", value.ToString()); }
		}

		public static bool CodeChecked
		{
			get{ return Convert.ToBoolean(GetValue("CodeChecked", true)); }
			set{ SetValue("CodeChecked", value.ToString()); }
		}

		public static bool ReportsChecked
		{
			get{ return Convert.ToBoolean(GetValue("ReportsChecked", false)); }
			set{ SetValue("ReportsChecked", value.ToString()); }
		}
	}
}
