using System;
using System.Runtime.InteropServices;

namespace SequenceMaker
{
    [ComVisible(true)]
    public interface IIntervalParameter
    {
        bool Start { get; set; }
        double Time { get; set; }
    }

    /// <summary>
    /// Interval start settings: whether the sequence is started again and again, and every how
    /// many seconds.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class IntervalParameter : IIntervalParameter
    {
        public bool Start { get; set; }
        public double Time { get; set; }
    }
}
