using System.Runtime.InteropServices;

namespace SequenceMaker
{
    /// <summary>
    /// Keeps the machine from sleeping while a sequence runs.
    /// </summary>
    static class ExecutionState
    {
        private const uint ES_CONTINUOUS = 0x80000000;
        private const uint ES_SYSTEM_REQUIRED = 0x00000001;

        [DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint esFlags);

        public static void DisableSuspend()
        {
            Set(ES_CONTINUOUS | ES_SYSTEM_REQUIRED);
        }

        public static void EnableSuspend()
        {
            Set(ES_CONTINUOUS);
        }

        private static void Set(uint flags)
        {
            try
            {
                SetThreadExecutionState(flags);
            }
            catch (System.DllNotFoundException)
            {
                // No power management to ask (not Windows).
            }
            catch (System.EntryPointNotFoundException)
            {
                // The same, where the runtime answers for kernel32 itself (Mono).
            }
        }
    }
}
