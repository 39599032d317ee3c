using System;
using System.IO;
using System.Text;

namespace SharpKom.Server
{
    /// <summary>Reads the tokens of Protocol A from the server's byte stream.</summary>
    public class ReceiveBuffer
    {
        /// <summary>The character set of the server: one byte is one character.</summary>
        public static Encoding defaultEncoding = Encoding.GetEncoding("ISO-8859-1");

        readonly Stream stream;
        readonly byte[] buffer = new byte[16384];
        int position, length;

        internal ReceiveBuffer(Stream stream)
        {
            this.stream = stream;
        }

        internal int Peek()
        {
            if (position == length)
            {
                length = stream.Read(buffer, 0, buffer.Length);
                position = 0;
                if (length <= 0)
                {
                    length = 0;
                    throw new EndOfStreamException("The server closed the connection.");
                }
            }
            return buffer[position];
        }

        internal int ReadByte()
        {
            int b = Peek();
            position++;
            return b;
        }

        /// <summary>Skips spaces and line ends and returns the first character after them, without taking it.</summary>
        internal char SkipSpace()
        {
            while (Peek() == ' ' || Peek() == '\n' || Peek() == '\r')
                position++;
            return (char)Peek();
        }

        /// <summary>The next token (number, bit string, brace or star).</summary>
        internal string ReadToken()
        {
            SkipSpace();
            var sb = new StringBuilder();
            while (Peek() != ' ' && Peek() != '\n' && Peek() != '\r')
                sb.Append((char)ReadByte());
            return sb.ToString();
        }

        internal long ReadNumber()
        {
            string token = ReadToken();
            long n;
            if (!long.TryParse(token, out n))
                throw new InvalidDataException("Expected a number from the server, got \"" + token + "\".");
            return n;
        }

        internal string ReadHollerith()
        {
            SkipSpace();
            int n = 0;
            while (char.IsDigit((char)Peek()))
                n = n * 10 + (ReadByte() - '0');
            if (ReadByte() != 'H')
                throw new InvalidDataException("Expected a string from the server.");
            var bytes = new byte[n];
            for (int i = 0; i < n; i++)
                bytes[i] = (byte)ReadByte();
            return defaultEncoding.GetString(bytes);
        }

        /// <summary>Skips the rest of a message (strings may hold line ends) and its line end.</summary>
        internal void SkipMessage()
        {
            while (true)
            {
                while (Peek() == ' ' || Peek() == '\r')
                    position++;
                if (ReadByte() == '\n')
                    return;
                position--;
                int n = 0;
                bool digits = true;
                while (Peek() != ' ' && Peek() != '\n' && Peek() != '\r')
                {
                    int c = ReadByte();
                    if (digits && c == 'H' && n >= 0)
                    {
                        for (int i = 0; i < n; i++)
                            ReadByte();
                        break;
                    }
                    digits = digits && c >= '0' && c <= '9';
                    n = digits ? n * 10 + (c - '0') : -1;
                }
            }
        }
    }
}
