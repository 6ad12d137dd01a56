/*
 * Stores typed values in Unity PlayerPrefs. Keys and values pass through Security.instance.encrypt
 * before they are stored, and values are decrypted after they are read. Numbers are written with
 * ToString and read back with Parse. Each getter reports whether the key existed: it returns true
 * with the stored value, or false with the caller's default. remove and hasKey encrypt the key
 * just as setValue does, so all of them address the same entry. Writes reach disk when PlayerPrefs
 * saves, which save forces.
 */
using System.Text;
using UnityEngine;

namespace TalsaTo
{
    public class LocalStorage : SingletonBase<LocalStorage>
    {
        public void clear()
        {
            // Deletes every PlayerPrefs entry, including any that were not written through this
            // class.
            PlayerPrefs.DeleteAll();
        }

        public void remove(string key)
        {
            // Finds the entry only if encrypt turns the same key into the same string each time,
            // as setValue relies on too.
            PlayerPrefs.DeleteKey(encrypt(key));
        }

        public void save()
        {
            PlayerPrefs.Save();
        }

        public bool hasKey(string key)
        {
            return PlayerPrefs.HasKey(encrypt(key));
        }

        public void setString(string key, string value)
        {
            setValue(key, value);
        }

        public bool getString(string key, out string value, string defaultValue)
        {
            return getValue(key, out value, defaultValue);
        }

        public void setDouble(string key, double value)
        {
            setValue(key, value.ToString());
        }

        public bool getDouble(string key, out double value, double defaultValue)
        {
            string temp;
            // The default is also the result on the false path, where it is assigned directly. On
            // the true path, text that does not parse as a double throws FormatException.
            if (getValue(key, out temp, defaultValue.ToString()) == false)
            {
                value = defaultValue;

                return false;
            }
            value = double.Parse(temp);

            return true;
        }

        public void setFloat(string key, float value)
        {
            setValue(key, value.ToString());
        }

        public bool getFloat(string key, out float value, float defaultValue)
        {
            string temp;
            if (getValue(key, out temp, defaultValue.ToString()) == false)
            {
                value = defaultValue;

                return false;
            }
            // Parse uses the current culture, just as ToString in setFloat did.
            value = float.Parse(temp);

            return true;
        }

        public void setInt(string key, int value)
        {
            setValue(key, value.ToString());
        }

        public bool getInt(string key, out int value, int defaultValue)
        {
            string temp;
            if (getValue(key, out temp, defaultValue.ToString()) == false)
            {
                value = defaultValue;

                return false;
            }
            // A stored value outside the int range makes int.Parse throw OverflowException.
            value = int.Parse(temp);

            return true;
        }

        private void setValue(string key, string value)
        {
            string encryptKey = encrypt(key);
            string encryptValue = encrypt(value);

            PlayerPrefs.SetString(encryptKey, encryptValue);
        }

        private bool getValue(string key, out string value, string defaultValue)
        {
            string encryptKey = encrypt(key);
            // An absent key returns false with the default, and decrypt is not called.
            if (PlayerPrefs.HasKey(encryptKey) == false)
            {
                value = defaultValue;

                return false;
            }

            // The stored string is the encrypted value; only the decrypted form reaches the
            // caller.
            string encryptValue = PlayerPrefs.GetString(encryptKey);
            value = decrypt(encryptValue);

            return true;
        }

        private string encrypt(string data)
        {
            return Security.instance.encrypt(data);
        }

        private string decrypt(string data)
        {
            return Security.instance.decrypt(data);
        }
    }
}
