/*
 * Measures wall-clock time from construction: it prints a start stamp when created and the seconds
 * elapsed since then on request.
 */
using System;

namespace drateTra
{
    public class DebugEFF
    {
        private DateTime _dt;
        public DebugEFF()
        {
            _dt = DateTime.Now;
            Console.WriteLine("debug start " + DateTime.Now.ToString() );
        }

        public double TotalSeconds
        {
            get
            {
                return (DateTime.Now - _dt).TotalSeconds;
            }
        }

        public void WriteTotalSeconds(string flag=null)
        {
            // A null or empty flag prints the bare number; otherwise the output reads like
            // load:0.25.
            if(!string.IsNullOrEmpty(flag))
                Console.WriteLine(string.Format("{0}:{1}", flag, this.TotalSeconds));
            else
                Console.WriteLine(this.TotalSeconds);
        }
    }
}
