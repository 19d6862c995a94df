/*
 * Exposes 3DES file and string encryption, certificate reading and hashing to COM clients through
 * the IAlvorioCa interface. Each method except the local SHA-1 routine passes its arguments
 * unchanged to the AlvorioCaDotNet library and returns that library's result. GetSHA1Hash chooses
 * between the library's SHA-1 and a local one that hashes a file's text in chunks of 1M
 * characters. No state is kept between calls.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;

namespace CallaLor
{
    /// <summary>
    /// İCRA Quanıntetı sistemi ilə istifadə edilen DotNet COM funksiyaları
    /// </summary>
    [ComVisible(true)]
    [ProgId("AlvorioCaLib.ComFunction")]
    [GuidAttribute("75E65126-B830-4FD8-9F46-C869FA86EC04")]
    public class ComFunction : IAlvorioCa
    {

        #region IAlvorioCa Members

        /// <summary>
        /// Empty, so no call is required before the other methods, and Dispose frees nothing.
        /// </summary>
        public void Initialize()
        {
        }

        public void Dispose()
        {
        }

        #endregion

        public String EncryptFile_3DES(String strFilePath, String strKey)
        {
            // The two file methods create a new library instance for each call, while the string,
            // certificate and hash methods call static members.
            AlvorioCaDotNet.ComFunction com = new AlvorioCaDotNet.ComFunction();

            return com.EncryptFile_3DES(strFilePath,strKey);
        }



        public bool DecryptFile_3DES(String strFilePath, String strDestFilePath, String strKey)
        {
            AlvorioCaDotNet.ComFunction com = new AlvorioCaDotNet.ComFunction();

            return com.DecryptFile_3DES(strFilePath, strDestFilePath, strKey);
        }

        public String Decrypt3DES(String SourceData, String strKey)
        {
            return AlvorioCaDotNet.ComFunction.Decrypt3DES(SourceData, strKey);
        }

        public String Encrypt3DES(String SourceData, String strKey)
        {
            return AlvorioCaDotNet.ComFunction.Encrypt3DES(SourceData, strKey);
        }

        public String GetCertContent(String strCertPath)
        {
            return AlvorioCaDotNet.ComFunction.GetCertContent(strCertPath);
        }

        public String HashFile(String strFileName)
        {
            return AlvorioCaDotNet.ComFunction.HashFile(strFileName);
        }

        public String HashString(String inputString)
        {
            return AlvorioCaDotNet.ComFunction.HashString(inputString);
        }

        public String HashStringNew(String str)
        {
            return AlvorioCaDotNet.ComFunction.HashStringNew(str);
        }

        /// <summary>
        /// True sends the path to the library's SHA-1; false uses the local routine below, which
        /// hashes decoded text rather than raw file bytes.
        /// </summary>
        public String GetSHA1Hash(String pathName,bool IsAlvorioCaSHA1)
        {
            if (IsAlvorioCaSHA1)
            {
                return AlvorioCaDotNet.ComFunction.GetSHA1Hash(pathName);
            }
            else return this.GetSHA1HashByAlvorio(pathName);
        }

        /// <summary>
        /// Epointin klassi ile oxuyur hash proqramcincla ust uste duse bilmedi
        /// </summary>
        private String GetSHA1HashByAlvorio(String pathName)
        {
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();

            sha1.Initialize();

            int bufferSize = 1048576; // 1M
            char[] _chars = new char[bufferSize];
            // GetMaxByteCount sizes the buffer so that any full chunk of characters still fits
            // once encoded to UTF-8.
            byte[] buffer = new byte[Encoding.UTF8.GetMaxByteCount(bufferSize)];
            int _charsRead = 0;
            bool _lastBlock = false;
            Encoder _encoder = Encoding.UTF8.GetEncoder();

            // The reader decodes the file, so the hash covers its text re-encoded as UTF-8, and a
            // byte order mark the reader detects is not hashed.
            StreamReader _sr = new StreamReader(pathName);

           

            while (true)
            {
                if ((_charsRead = _sr.Read(_chars, 0, bufferSize)) < 0)
                {
                    break;
                }

                // The encoder is flushed only on a short read, so a surrogate pair split across
                // two chunks stays in the encoder until its second half arrives.
                int _byteCount = _encoder.GetBytes(_chars, 0, _charsRead, buffer, 0, _charsRead != bufferSize);
                
                // A full chunk is hashed and another read follows, while a short chunk is treated
                // as final. For a file of exactly 1048576 characters, the next read returns 0 and
                // an empty final block completes the hash.
                if (_charsRead == bufferSize)
                {
                    sha1.TransformBlock(buffer, 0, _byteCount, buffer, 0);
                }
                else
                {
                    _lastBlock = true;
                    sha1.TransformFinalBlock(buffer, 0, _byteCount);
                }

                if (_lastBlock) { break; }
            }

            _sr.Close();

           
            byte[] _shaHash = sha1.Hash;
           

            sha1.Clear();

            StringBuilder _sb = new StringBuilder(40);
            for (int i = 0; i < _shaHash.Length; i++)
            {
                // The 20 SHA-1 bytes become 40 uppercase hex characters.
                _sb.Append(_shaHash[i].ToString("X2"));
            }

            return _sb.ToString();
        }


    }

   
}
