/*
 * Times named steps with a Stopwatch. The constructor or Reset starts timing under a name, and
 * print stops it and writes that name and the elapsed milliseconds to the console.
 */
using System;
using System.Diagnostics;

namespace TestMenuPromptUpdate
{
    public class StepTimer
    {
        Stopwatch sw;
        string Name;
        public StepTimer(string s)
        {
            sw = new Stopwatch();
            Name = s;
            sw.Reset();
            sw.Start();
        }

        public void print()
        {
            // Stopping here means a second print without Reset repeats the same time.
            sw.Stop();        
            string elapsed = sw.Elapsed.TotalMilliseconds.ToString();
            Console.WriteLine(Name + ": init " + elapsed + " ms");
        }
        public void Reset(string s) 
        {
            Name = s;
            sw.Reset();
            sw.Start();
        }
       
    }
}
