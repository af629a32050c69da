// Stand-in for the third-party Encryption.Data: bytes that can be set as Base64 or text and read back as text.
using System;
using System.Text;

namespace Encryption
{
    public class Data
    {
        public byte[] Bytes { get; set; } = new byte[0];

        public Data()
        {
        }

        public Data(string text)
        {
            Bytes = Encoding.UTF8.GetBytes(text);
        }

        public Data(byte[] bytes)
        {
            Bytes = bytes;
        }

        public string Base64
        {
            get { return Convert.ToBase64String(Bytes); }
            set { Bytes = Convert.FromBase64String(value); }
        }

        public override string ToString()
        {
            return Encoding.UTF8.GetString(Bytes);
        }
    }
}
