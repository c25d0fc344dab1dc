using System;
using System.Diagnostics;

namespace TestMenuPromptUpdate
{
    public class Class1
    {
        Stopwatch sw;
        string Name;
        public Class1(string s)
        {
            sw = new Stopwatch();
            Name = s;
            sw.Reset();
            sw.Start();
        }

        public void print()
        {
            sw.Stop();        
            string dd = sw.Elapsed.TotalMilliseconds.ToString();
            Console.WriteLine(Name + ": init " + dd + " ms");
        }
        public void Reset(string s) 
        {
            Name = s;
            sw.Reset();
            sw.Start();
        }
       
    }
}
