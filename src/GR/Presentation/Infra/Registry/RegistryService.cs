/*
 * Wraps RegistryKey access behind slash-separated paths. Each path component is found by a
 * case-insensitive scan of subkey names, then opened, or created if it is missing. GetKey returns
 * the last key of the walk, KeyExists only probes, and GetValue returns a stored value as a
 * string, or null when the name is absent.
 */
using Microsoft.Win32;

namespace GR.Presentation.Infra.Registry
{
    public class RegistryService
    {
        /// <summary>
        /// Walks a slash-separated path, such as "DraleLia/Gerente Rural", creating any missing
        /// subkey and opening existing ones writable.
        /// </summary>
        public RegistryKey GetKey(RegistryKey parentKey, string name)
        {
            var keyNames = name.Split('/');
            RegistryKey key = null;

            foreach (var keyName in keyNames)
            {
                key = getKey(parentKey, keyName);
                parentKey = key;
            }

            return key;
        }

        /// <summary>
        /// Same walk as the overload above, but existing components open with the given
        /// writability. A missing component is still created, and CreateSubKey returns it writable.
        /// </summary>
        public RegistryKey GetKey(RegistryKey parentKey, string name, bool writable)
        {
            var keyNames = name.Split('/');
            RegistryKey key = null;

            foreach (var keyName in keyNames)
            {
                key = getKey(parentKey, keyName, writable);
                parentKey = key;
            }

            return key;
        }

        public string GetValue(RegistryKey key, string name)
        {
            // Value names are compared exactly, including case, so a value stored as "app_name" is
            // reported absent when "APP_NAME" is requested.
            if (!valueExists(key, name)) return null;

            // A DWORD comes back as an int, so 8731 becomes "8731".
            return key.GetValue(name).ToString();
        }

        public void SetValue(RegistryKey key, string name, object value, bool flush)
        {
            key.SetValue(name, value);

            // Passing false lets a caller batch several writes and flush once.
            if (flush)
                key.Flush();
        }

        public bool KeyExists(RegistryKey parentKey, string name)
        {
            var nomes = name.Split('/');

            foreach (var nome in nomes)
            {
                if (!keyExists(parentKey, nome)) return false;
                // Each existing component is opened read-only just to descend. Nothing is created
                // here, because existence was checked first.
                parentKey = getKey(parentKey, nome, false);
            }

            return true;
        }

        private RegistryKey getKey(RegistryKey parentKey, string name)
        {
            if (!keyExists(parentKey, name))
                return parentKey.CreateSubKey(name);

            return parentKey.OpenSubKey(name, true);
        }

        private RegistryKey getKey(RegistryKey parentKey, string name, bool writable)
        {
            if (!keyExists(parentKey, name))
                return parentKey.CreateSubKey(name);

            return parentKey.OpenSubKey(name, writable);
        }

        private bool keyExists(RegistryKey parentKey, string name)
        {
            foreach (var subKeyName in parentKey.GetSubKeyNames())
            {
                if (subKeyName.ToUpper() == name.ToUpper())
                    return true;
            }

            return false;
        }

        private bool valueExists(RegistryKey chave, string name)
        {
            foreach (var valueName in chave.GetValueNames())
            {
                if (valueName == name)
                    return true;
            }

            return false;
        }
    }
}
