/*
 * Tests an IAlvorioCa implementation against fixed results: a 3DES ciphertext of text, a file
 * round trip, certificate export from DER and PEM, and MD5, SHA-256 and SHA-1 digests. xUnit
 * builds a new instance for each test, so each test gets its own temporary directory from the
 * field initializer. Dispose then deletes that directory recursively, along with every file Write
 * put there.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CallaLor;
using Xunit;

public class ComFunctionTests : IDisposable
{
    private readonly IAlvorioCa com = new ComFunction();
    private readonly String dir = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(dir, true);

    private String Write(String name, byte[] content)
    {
        String path = Path.Combine(dir, name);
        File.WriteAllBytes(path, content);
        return path;
    }

    [Fact]
    public void TextRoundTripMatchesOpenSslAndWrongKeyThrows()
    {
        // printf 'Salam, dünya' | openssl enc -des-ede -nosalt -K $(printf key1 | md5sum | cut -c1-32) | base64
        String cipher = com.Encrypt3DES("Salam, dünya", "key1");
        // The text has 12 characters but 13 UTF-8 bytes, because ü takes two. Padding brings it to
        // 16 bytes, hence 24 Base64 characters ending in "==".
        Assert.Equal("pCpvqT+xsqNuICfqnU7bCQ==", cipher);
        Assert.Equal("Salam, dünya", com.Decrypt3DES(cipher, "key1"));
        // A wrong key must fail with an exception rather than return garbled text.
        Assert.ThrowsAny<CryptographicException>(() => com.Decrypt3DES(cipher, "key2"));
    }

    [Fact]
    public void FileRoundTripAndWrongKeyGivesFalseWritingNothing()
    {
        byte[] original = { 0, 1, 200, 255, 10, 65 };
        // The Base64 result is saved as ASCII text, which is the form DecryptFile_3DES reads. Here
        // 6 bytes become 8 cipher bytes and 12 Base64 characters.
        String encrypted = Write("enc", Encoding.ASCII.GetBytes(com.EncryptFile_3DES(Write("orig", original), "key1")));
        String dest = Path.Combine(dir, "dest");
        // The wrong key is tried first, so the missing destination proves that a failed decrypt
        // creates nothing.
        Assert.False(com.DecryptFile_3DES(encrypted, dest, "key2"));
        Assert.False(File.Exists(dest));
        Assert.True(com.DecryptFile_3DES(encrypted, dest, "key1"));
        Assert.Equal(original, File.ReadAllBytes(dest));
    }

    [Fact]
    public void CertContentIsDerBase64FromDerAndPem()
    {
        using ECDsa key = ECDsa.Create();
        using X509Certificate2 cert = new CertificateRequest("CN=test", key, HashAlgorithmName.SHA256)
            .CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddDays(1));
        String der = Convert.ToBase64String(cert.RawData);
        Assert.Equal(der, com.GetCertContent(Write("c.cer", cert.RawData)));
        // The PEM export wraps the same DER bytes, so both files must yield the identical string.
        Assert.Equal(der, com.GetCertContent(Write("c.pem", Encoding.ASCII.GetBytes(cert.ExportCertificatePem()))));
    }

    [Fact]
    public void HashesMatchPublishedDigestsOfAbc()
    {
        // These are the published MD5 and SHA-256 digests of abc in uppercase hex. The string and
        // file forms must agree.
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", com.HashString("abc"));
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", com.HashFile(Write("abc", Encoding.ASCII.GetBytes("abc"))));
        Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", com.HashStringNew("abc"));
    }

    [Fact]
    public void Sha1BranchesAgreeOnUtf8TextAndTextBranchSkipsBom()
    {
        byte[] text = Encoding.UTF8.GetBytes("Azərbaycan şəhər\n");
        String sha1 = "A6AFEA86EF6493463302F5D99E12EC336EFD05F0", path = Write("az", text);
        // Both flag values must give the same SHA-1 for the same UTF-8 file.
        Assert.Equal(sha1, com.GetSHA1Hash(path, true));
        Assert.Equal(sha1, com.GetSHA1Hash(path, false));
        // With false, a file starting with the BOM bytes EF BB BF must hash as if the BOM were
        // absent.
        Assert.Equal(sha1, com.GetSHA1Hash(Write("bom", [0xEF, 0xBB, 0xBF, .. text]), false));
        // The 1048575 'a' bytes put the emoji's four UTF-8 bytes at offsets 1048575 to 1048578,
        // straddling the 1048576-byte mark. Both branches must still agree there.
        String big = Write("big", Encoding.UTF8.GetBytes(new String('a', 1048575) + "\U0001F600"));
        Assert.Equal(com.GetSHA1Hash(big, true), com.GetSHA1Hash(big, false));
    }
}
