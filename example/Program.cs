/*
 * Four arguments fetch and print a page behind basic authentication; any other count parses the
 * first argument as a short and prints what getlib returns for it, then what geterror returns.
 */
using System;

namespace dsproLibList.Example
{
    public class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length == 4)
            {
                Console.WriteLine(HttpPageLoader.LoadHttpPageWithBasicAuthentication(args[0], args[1], args[2], args[3]));
            }
            else
            {
                Console.WriteLine(LibraryListReader.getlib(short.Parse(args[0])));
                Console.WriteLine(LibraryListReader.geterror());
            }
        }
    }
}
