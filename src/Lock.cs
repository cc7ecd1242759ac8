using System;
using System.Threading;
using System.Windows.Forms;

namespace SWEdit
{
    /// <summary>
    /// Keeps a second instance from working in the same model folder, by a named mutex held for the
    /// life of the process.
    /// </summary>
    static class Lock
    {
        static Mutex mutex;

        public static void CheckLock()
        {
            mutex = new Mutex(false, "SWEdit_" + Application.StartupPath.ToLower().Replace('\\', '_'));
            try
            {
                if (mutex.WaitOne(0))
                    return;
            }
            catch (AbandonedMutexException)
            {
                // The instance that held it has ended; the mutex is now this process's.
                return;
            }
            throw new Exception("Another instance of SWEdit is working in this folder!");
        }
    }
}
