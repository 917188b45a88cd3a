/*
 * Stores objects in Unity PlayerPrefs as JSON, keyed by the type's short name, with the UTF-8 JSON
 * written as hex digits. SaveData serializes and encodes; GetData reads, decodes and deserializes,
 * returning null when nothing is stored or a step throws. One lazily created instance serves all
 * callers.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;
using System.Text;

namespace Assets.Scripts.DataStore
{
    public class DataSaver
    {
        private static DataSaver _instance;
        private DataSaver()
        {
        }

        public static DataSaver Instance
        {
            get { return _instance ?? (_instance = new DataSaver()); }
        }

        public void SaveData<T>(T data)
        {
            var jsonString = JsonConvert.SerializeObject(data);
            var encrytedString = Encrypt(jsonString);
            try
            {
                // Types with the same short name in different namespaces share this key and
                // overwrite each other.
                PlayerPrefs.SetString(typeof(T).Name, encrytedString);
                PlayerPrefs.Save();
            }
            catch (Exception e)
            { }
        }

        public T GetData<T>() where T: class
        {
            // A missing key yields an empty string, which takes the null return below.
            var encrytedString = PlayerPrefs.GetString(typeof(T).Name);
            if (string.IsNullOrEmpty(encrytedString))
            {
                return null;
            }
            try
            {
                var data = JsonConvert.DeserializeObject<T>(Decrypt((encrytedString)));
                return data;
            }
            catch (Exception e)
            {
                return null;
            }
            
        }

        private string Encrypt(string toEncrypt)
        {
            byte[] myBytes = Encoding.UTF8.GetBytes(toEncrypt);
            // Each byte becomes two hex digits: "Hi" gives bytes 0x48 0x69, so "4869".
            string rezult = BitConverter.ToString(myBytes).Replace("-", string.Empty);
            return rezult;
        }

        private string Decrypt(string toDecrypt)
        {
            if (!string.IsNullOrEmpty(toDecrypt))
            {
                try
                {
                    int numChars = toDecrypt.Length;
                    byte[] bytes = new byte[numChars / 2];
                    for (int i = 0; i < numChars; i += 2)
                    {
                        // Reads digit pairs, so "4869" gives 0x48 then 0x69. An odd length makes
                        // Substring throw at the last character, which returns null.
                        bytes[i / 2] = Convert.ToByte(toDecrypt.Substring(i, 2), 16);
                    }

                    var rezult = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                    return rezult;
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
            return null;
        }

    }
}
