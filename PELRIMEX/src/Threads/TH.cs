/*
 * Small thread helpers: a blocking pause of ms milliseconds, and starters that run a delegate on a
 * new foreground thread.
 */
using System.Threading;
using WForms = System.Windows.Forms;

namespace PELRIMEX.Threads
{
    public static class Th
    {
        public static void Wait(int ms = 100)
        {
            // The event is never set, so WaitOne always waits out its full timeout and blocks the
            // calling thread.
            using (ManualResetEvent m = new ManualResetEvent(false))
            {
                m.WaitOne(ms);
            }
        }

        public static void Start(WForms.MethodInvoker func)
        {
            new Thread(func.Invoke).Start();
        }

        public static Thread StartNew(WForms.MethodInvoker func)
        {
            Thread t = new Thread(func.Invoke);
            t.Start();
            return t;
        }
    }
}
