/*
 * Lets callers reach nested registry keys with slash-separated paths. GetKey walks the path one
 * segment at a time and creates any missing segment. KeyExists walks the same path without
 * creating anything. GetValue and SetValue then read or write single values on a key obtained this
 * way.
 */
using Microsoft.Win32;

namespace Presentation.Infra.Registry
{
	public class RegistryService
	{
		/// <summary>
		/// Example: "SOFTWARE/X" opens or creates SOFTWARE under parentKey, then X under that;
		/// existing segments open writable in this overload.
		/// </summary>
		public RegistryKey GetKey(RegistryKey parentKey, string name)
		{
			string[] keyNames = name.Split('/');
			RegistryKey registryKey = null;
			foreach (string keyName in keyNames)
			{
				registryKey = this.getKey(parentKey, keyName);
				parentKey = registryKey;
			}
			return registryKey;
		}

		/// <summary>
		/// Existing segments open with the requested writability, but a newly created segment comes
		/// from CreateSubKey, which opens it writable regardless.
		/// </summary>
		public RegistryKey GetKey(RegistryKey parentKey, string name, bool writable)
		{
			string[] keyNames = name.Split('/');
			RegistryKey registryKey = null;
			foreach (string keyName in keyNames)
			{
				registryKey = this.getKey(parentKey, keyName, writable);
				parentKey = registryKey;
			}
			return registryKey;
		}

		public string GetValue(RegistryKey key, string name)
		{
			// Returns null instead of throwing for an absent value; a present value is converted
			// with ToString, so a DWORD 5 comes back as "5".
			if (!this.valueExists(key, name))
			{
				return null;
			}
			return key.GetValue(name).ToString();
		}

		public void SetValue(RegistryKey key, string name, object value, bool flush)
		{
			key.SetValue(name, value);
			// Flush writes the change to storage before returning.
			if (flush)
			{
				key.Flush();
			}
		}

		public bool KeyExists(RegistryKey parentKey, string name)
		{
			string[] keyNames = name.Split('/');
			foreach (string keyName in keyNames)
			{
				if (!this.keyExists(parentKey, keyName))
				{
					return false;
				}
				// Each confirmed segment is opened read-only only to look one level deeper.
				parentKey = this.getKey(parentKey, keyName, false);
			}
			return true;
		}

		private RegistryKey getKey(RegistryKey parentKey, string name)
		{
			if (!this.keyExists(parentKey, name))
			{
				return parentKey.CreateSubKey(name);
			}
			return parentKey.OpenSubKey(name, true);
		}

		private RegistryKey getKey(RegistryKey parentKey, string name, bool writable)
		{
			if (!this.keyExists(parentKey, name))
			{
				return parentKey.CreateSubKey(name);
			}
			return parentKey.OpenSubKey(name, writable);
		}

		private bool keyExists(RegistryKey parentKey, string name)
		{
			string[] subKeyNames = parentKey.GetSubKeyNames();
			foreach (string text in subKeyNames)
			{
				// Upper-casing both sides makes key matching case-insensitive.
				if (text.ToUpper() == name.ToUpper())
				{
					return true;
				}
			}
			return false;
		}

		private bool valueExists(RegistryKey chave, string name)
		{
			string[] valueNames = chave.GetValueNames();
			foreach (string text in valueNames)
			{
				// Value names match exactly, so "Port" does not find "PORT".
				if (text == name)
				{
					return true;
				}
			}
			return false;
		}
	}
}
