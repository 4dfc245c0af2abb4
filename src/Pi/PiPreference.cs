/*
 * Thin wrapper over Unity's PlayerPrefs that adds bool and byte-array storage. Bools are stored as
 * ints, 1 for true and -1 for false, so 0 means the key holds no bool. Byte arrays are stored as
 * Base64 strings. SaveImmediate forces PlayerPrefs to write to disk.
 */
using UnityEngine;
using System;

namespace Pi{
	public class PiPreference  {
        public PiPreference()
        {
        }

        public bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            int i = GetInt(key, 0);
            // A missing key reads as 0 here, so the default is written as 1 or -1 and then
            // returned; a stored 0 is handled the same way. Any value other than 0 and -1 reads as
            // true, so 5 gives true.
            if (i == 0)
            {
                // 无此值.注意: 此值用 0 表示bool的非法值.
                SetBool(key, defaultValue);
                return defaultValue;
            }
            else if (i == -1)
                return false;
            else
                return true;
        }

        public void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, (value ? 1 : -1));
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public float GetFloat(string key, float defaultValue = 0f)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

		public void SetFloat(string key, float value)
		{
			PlayerPrefs.SetFloat(key, value);
		}

        public string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

		public void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
		}

        public byte[] GetBinary(string key, byte[] defaultValue = null)
        {
            string s = PlayerPrefs.GetString(key);
            // A present key is decoded from Base64, which throws FormatException if the stored
            // string is not valid Base64, such as one set through SetString. A missing key stores
            // the default, an empty array when it is null, and returns it.
            if (PlayerPrefs.HasKey(key))              
                return Convert.FromBase64String(PlayerPrefs.GetString(key));

            if (defaultValue == null)
                defaultValue = new byte[0];            

            SetBinary(key, defaultValue);
            return defaultValue;
        }

		public void SetBinary(string key, byte[] value)
		{			
			PlayerPrefs.SetString(key, Convert.ToBase64String (value));
		}

		public void SaveImmediate()
		{
			PlayerPrefs.Save();
		}

		public void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}
    }
}
