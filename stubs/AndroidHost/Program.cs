// Stand-in device: reads one command a line on standard input and prints what happened after each.
using System;

namespace AndroidHost
{
    public static class Program
    {
        public static void Main()
        {
            var phone = new Phone();
            Console.Write(phone.Startup);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length > 0)
                {
                    Console.Write(phone.Command(line));
                }
            }
        }
    }
}
