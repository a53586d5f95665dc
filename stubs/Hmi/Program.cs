// Stand-in for Hmi.exe, the host program that the updater starts again after a zip update:
// it prints the folder it runs in and exits.
using System;

namespace Hmi
{
    static class Program
    {
        static void Main()
        {
            Console.WriteLine("Hmi.exe runs in " + Environment.CurrentDirectory);
        }
    }
}
