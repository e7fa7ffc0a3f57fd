using System;

using A;

namespace SBZipUtil.Example
{
    /// <summary>
    /// ファイルを Zip にまとめ、その中身を一覧します
    /// Zips the given files, then lists the entries of the new zip
    /// </summary>
    class Program
    {
        /// <summary>
        /// Exit code 1 means the arguments were too few; 0 means every entry of the new zip was
        /// listed.
        /// </summary>
        static int Main(String[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: dotnet run --project examples/SBZipUtil.Example -- OUT.zip FILE...");
                return 1;
            }

            IB cZipper = new IB(args[0]);
            for (int i = 1; i < args.Length; i++)
            {
                cZipper.Add(args[i]);
            }
            cZipper.MakeZipFile();

            // The zip is opened again from the same path, so the listing shows what was written to
            // disk.
            FB cUnzipper = new FB(args[0]);
            foreach (String strName in cUnzipper.GetNameList(""))
            {
                Console.WriteLine("{0}\t{1}", strName, cUnzipper.UnzipMemory(strName).Length);
            }
            return 0;
        }
    }
}
