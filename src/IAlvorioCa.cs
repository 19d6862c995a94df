/*
 * Declares the COM-visible contract that ComFunction implements, which COM clients bind to by its
 * GUID.
 */
using System;
using System.Runtime.InteropServices;

namespace CallaLor
{
    /// <summary>
    /// İCRA Quanıntetı sistemi ilə istifadə edilən DotNet COM funksiyaları
    /// </summary>
    [ComVisible(true)]
    [GuidAttribute("75ED3548-2A29-4263-9A52-E5B5897C3A17")]
    public interface IAlvorioCa
    {

        void Initialize();
        void Dispose();

        /// <summary>
        /// Only the first three members have explicit dispatch ids, and the rest receive ids
        /// assigned by the runtime.
        /// </summary>
        [DispId(1)]
        String EncryptFile_3DES(String strFilePath, String strKey);

        [DispId(2)]
        bool DecryptFile_3DES(String strFilePath, String strDestFilePath, String strKey);

        [DispId(3)]
        String Decrypt3DES(String SourceData, String strKey);

        String Encrypt3DES(String SourceData, String strKey);

        String GetCertContent(String strCertPath);

        String HashFile(String strFileName);

        String HashString(String inputString);

        String HashStringNew(String str);

        /// <summary>
        /// COM passes this flag by position, so true still selects the library hash in ComFunction.
        /// </summary>
        String GetSHA1Hash(String pathName,bool IsContent);

        
    }


    

}
