using System;
using System.IO;
using System.Text;

using A;
using Xunit;

namespace SBZipUtil.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own temporary folder, and
    /// Dispose deletes it with everything in it.
    /// </summary>
    public sealed class ZipTests : IDisposable
    {
        private readonly String m_strDir;

        public ZipTests()
        {
            // The "N" format gives 32 hex digits without hyphens, so test runs never share a
            // folder name.
            m_strDir = Path.Combine(Path.GetTempPath(), "SBZipUtil.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_strDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_strDir, true);
        }

        private String WriteFile(String strName, String strText)
        {
            String strPath = Path.Combine(m_strDir, strName);
            File.WriteAllText(strPath, strText);
            return strPath;
        }

        private static String Text(MemoryStream ms)
        {
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        /// <summary>
        /// A zip on disk with "one.txt" and "sub/two.txt", made by IB.MakeZipFile
        /// </summary>
        private FB MakeSample()
        {
            String strZip = Path.Combine(m_strDir, "sample.zip");
            IB cZipper = new IB(strZip);
            cZipper.Add(WriteFile("one.txt", "first"));
            cZipper.Add(WriteFile("two.txt", "second entry"), "sub/two.txt");
            cZipper.MakeZipFile();
            return new FB(strZip);
        }

        [Fact]
        public void MakeZipFile_StoresEachEntryOnceUnderItsName()
        {
            String strPlain = WriteFile("plain.txt", "plain content");
            String strZip = Path.Combine(m_strDir, "out.zip");
            IB cZipper = new IB(strZip);
            cZipper.Add(strPlain);
            cZipper.Add(WriteFile("other.txt", "stored content"), "dir/name.txt");
            cZipper.Add("raw.bin", Encoding.UTF8.GetBytes("raw content"));
            // The same path is added a second time, but the assertion below expects it only once,
            // and in first-added order.
            cZipper.Add(strPlain);
            cZipper.MakeZipFile();

            FB cUnzipper = new FB(strZip);
            Assert.Equal(new[] { "plain.txt", "dir/name.txt", "raw.bin" }, cUnzipper.GetNameList(""));
            Assert.Equal("plain content", Text(cUnzipper.UnzipMemory("plain.txt")));
            Assert.Equal("stored content", Text(cUnzipper.UnzipMemory("dir/name.txt")));
            Assert.Equal("raw content", Text(cUnzipper.UnzipMemory("raw.bin")));
        }

        [Fact]
        public void MakeZipFile_WritesNamesInTheCultureCodePage()
        {
            System.Globalization.CultureInfo cBefore = System.Globalization.CultureInfo.CurrentCulture;
            // The culture is changed for this test only and restored in finally, so later tests
            // see the culture they started with.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("ja-JP");
            try
            {
                String strZip = Path.Combine(m_strDir, "ja.zip");
                IB cZipper = new IB(strZip);
                cZipper.Add(WriteFile("ja.txt", "nihongo"), "日本語.txt");
                cZipper.MakeZipFile();

                Assert.Equal(new[] { "日本語.txt" }, new FB(strZip).GetNameList(""));
                // A zip's first local header has 30 fixed bytes before the name. In code page 932,
                // "日本語.txt" takes 10 bytes: 3 characters of 2 bytes each, plus 4 ASCII bytes.
                Assert.Equal("日本語.txt", Encoding.GetEncoding(932).GetString(File.ReadAllBytes(strZip), 30, 10));
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = cBefore;
            }
        }

        [Fact]
        public void CreateMemory_CarriesReadOnlyEntryFromAnotherZip()
        {
            IB cSource = new IB();
            cSource.Add("carried.txt", Encoding.UTF8.GetBytes("carried content"));

            IB cZipper = new IB();
            // The content asserted for carried.txt exists only in cSource, so it has to come
            // through UnzipHandler.
            cZipper.UnzipHandler = new FB(cSource.CreateMemory());
            OB cCarried = new OB("carried.txt");
            cCarried.MarkAsReadOnly = true;
            cZipper.Add(cCarried);
            cZipper.Add("raw.bin", Encoding.UTF8.GetBytes("raw content"));
            cZipper.Add(WriteFile("other.txt", "stored content"), "dir/name.txt");

            FB cUnzipper = new FB(cZipper.CreateMemory());
            Assert.Equal(new[] { "carried.txt", "raw.bin", "dir/name.txt" }, cUnzipper.GetNameList(""));
            Assert.Equal("carried content", Text(cUnzipper.UnzipMemory("carried.txt")));
            Assert.Equal("raw content", Text(cUnzipper.UnzipMemory("raw.bin")));
        }

        [Fact]
        public void CreateMemory_AfterClearHasNoEntries()
        {
            IB cZipper = new IB();
            cZipper.Add("raw.bin", new Byte[] { 1, 2, 3 });
            // After Clear, the zip is expected to be empty and still valid, not to fail.
            cZipper.Clear();

            Assert.Empty(new FB(cZipper.CreateMemory()).GetNameList(""));
        }

        [Fact]
        public void GetNameList_FiltersByPattern()
        {
            FB cUnzipper = MakeSample();
            // The pattern may match only part of a name: "two" finds "sub/two.txt". An empty
            // pattern lists every entry.
            Assert.Equal(new[] { "sub/two.txt" }, cUnzipper.GetNameList("two"));
            Assert.Empty(cUnzipper.GetNameList("missing"));
        }

        [Fact]
        public void HasEntry_FindsOnlyMatchingNames()
        {
            FB cUnzipper = MakeSample();
            Assert.True(cUnzipper.HasEntry("one"));
            Assert.False(cUnzipper.HasEntry("missing"));
        }

        [Fact]
        public void UnzipMemory_GivesContentOrNull()
        {
            FB cUnzipper = MakeSample();
            Assert.Equal("second entry", Text(cUnzipper.UnzipMemory("sub/two.txt")));
            Assert.Null(cUnzipper.UnzipMemory("missing"));
        }

        [Fact]
        public void UnzipStream_GivesContentAndSizeOrNull()
        {
            FB cUnzipper = MakeSample();
            Int64 iSize;
            using (Stream s = cUnzipper.UnzipStream("one.txt", out iSize))
            {
                Assert.Equal("first", new StreamReader(s).ReadToEnd());
            }
            // "first" is 5 bytes. For a missing name the stream is null and the size is 0.
            Assert.Equal(5, iSize);

            Assert.Null(cUnzipper.UnzipStream("missing", out iSize));
            Assert.Equal(0, iSize);
        }

        [Fact]
        public void ExtractFile_WritesOnlyAnExistingEntry()
        {
            FB cUnzipper = MakeSample();
            String strTo = Path.Combine(m_strDir, "extracted.txt");
            cUnzipper.ExtractFile("sub/two.txt", strTo);
            Assert.Equal("second entry", File.ReadAllText(strTo));

            String strMissing = Path.Combine(m_strDir, "missing.txt");
            cUnzipper.ExtractFile("missing", strMissing);
            // A missing entry must not create the target file.
            Assert.False(File.Exists(strMissing));
        }

        [Fact]
        public void EmbeddedResource_IsReadThroughToAssembly()
        {
            // "tiny.zip" is not in the temporary folder. After ToAssembly, the entry is read from
            // this test assembly's embedded resource.
            FB cUnzipper = new FB("tiny.zip");
            cUnzipper.ToAssembly(typeof(ZipTests).Assembly);
            Assert.Equal("hello from a resource\n", Text(cUnzipper.UnzipMemory("hello.txt")));
        }
    }
}
