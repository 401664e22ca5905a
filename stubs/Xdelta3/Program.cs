// Stand-in for the external xdelta3 tool that the patch wizard runs (Bin/xdelta3): the command line
// the wizard uses, `-d -vfs SOURCE PATCH OUTPUT` to decode and `-e -vfs SOURCE TARGET OUTPUT` to encode,
// on the VCDIFF format. Level (-0..-9) and secondary compression (-S) are taken and not used: the
// patches it writes have no secondary compression. The output is written only when the whole
// decode checks out.
using System;
using System.Collections.Generic;
using System.IO;

namespace Xdelta3
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool decode = false, encode = false, force = false, toStdout = false;
            string source = null;
            List<string> files = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                if (a.Length > 1 && a[0] == '-')
                {
                    for (int k = 1; k < a.Length; k++)
                    {
                        char c = a[k];
                        if (c == 'd') decode = true;
                        else if (c == 'e') encode = true;
                        else if (c == 'f') force = true;
                        else if (c == 'c') toStdout = true;
                        else if (c == 's') { if (++i >= args.Length) return Fail("-s needs a source file"); source = args[i]; break; }
                        else if (c == 'S') { if (++i >= args.Length) return Fail("-S needs a compressor name"); break; }
                        else if (c == 'v' || c == 'q' || char.IsDigit(c)) { }
                        else return Fail("unknown option -" + c);
                    }
                }
                else files.Add(a);
            }
            if (decode == encode) return Fail("give one of -d or -e");
            if (files.Count < 1 || (files.Count < 2 && !toStdout)) return Fail("give an input and an output file");
            try
            {
                byte[] src = source != null ? File.ReadAllBytes(source) : new byte[0];
                byte[] input = File.ReadAllBytes(files[0]);
                byte[] output = decode ? Vcdiff.Decode(src, input) : Vcdiff.Encode(src, input);
                if (toStdout) { using (Stream o = Console.OpenStandardOutput()) o.Write(output, 0, output.Length); return 0; }
                if (File.Exists(files[1]) && !force) return Fail("to overwrite output file specify -f: " + files[1]);
                File.WriteAllBytes(files[1], output);
                return 0;
            }
            catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException)
            {
                return Fail(e.Message);
            }
        }

        static int Fail(string message)
        {
            Console.Error.WriteLine("xdelta3: " + message);
            return 1;
        }
    }
}
