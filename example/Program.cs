using System;

namespace Example
{
    /// <summary>
    /// The start: builds the scene MenuBasique and plays it from the commands typed on standard input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var host = new Host(Console.Out);
            host.Start();
            host.Run(Console.In);
        }
    }
}
