/*
 * Provides string identifiers that fill themselves with a random code. IDUtilities draws
 * characters from uppercase letters and digits, and ID stores the code, generating one whenever
 * the stored value is read while empty. The equality operators compare values, not references.
 */
using System;


namespace Customization
{
    public static class IDUtilities
    {
        private const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        /// <summary>
        /// Created on first use and then shared by every call.
        /// </summary>
        private static System.Random random;

        public static string RandomString(int length = 4)
        {
            if (random == null)
            {
                random = new System.Random();
            }
            string s = string.Empty;
            for (int i = 0; i < length; i++)
            {
                s += chars[random.Next(0, chars.Length)];
            }

            return s;
        }
    }
    [Serializable]
    public class ID
    {
        [UnityEngine.SerializeField] private string m_value = string.Empty;
        private const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        public ID(string value)
        {
            m_value = value;
        }

        public ID()
        {
            GenerateNew();
        }

        public string value
        {
            get
            {
                // An empty value, such as an unset serialized field, is replaced on read, so
                // merely reading value can change the ID.
                if (m_value == string.Empty) m_value = IDUtilities.RandomString();
                return m_value;
            }
        }

        public void OverwriteOld(string value)
        {
            m_value = value;
        }
        public void OverwriteOld(ID id)
        {
            m_value = id.value;
        }


        /// <summary>
        /// Clearing first forces the getter to draw a new random code.
        /// </summary>
        public void GenerateNew()
        {
            m_value = string.Empty;
            m_value = value;
        }



        public override string ToString()
        {
            return m_value;
        }



        /// <summary>
        /// Reading value on either side may generate a code for an empty ID before the comparison.
        /// </summary>
        public static bool operator ==(ID a, ID b)
        {
            return a.value == b.value;
        }
        public static bool operator !=(ID a, ID b)
        {
            return a.value != b.value;
        }
    }
}
