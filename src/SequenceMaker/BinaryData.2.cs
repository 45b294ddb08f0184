/*
 * Wraps a byte array with a separate count. Nothing keeps Length in step with Data.Length, so both
 * must be set together; the default is a null array with length 0.
 */
using System;
using System.Runtime.InteropServices;

namespace SequenceMaker {
#region "interface"
    [ComVisible(true)]
    public interface IBinaryData {
        Byte[] Data { get; set; }
        int Length { get; set; }
    }
#endregion

#region "class"
    [ComVisible(true)]
    public class BinaryData : IBinaryData {
        public Byte[] Data { get; set; }
        public int Length { get; set; }

        public BinaryData() {
            Data = null;
            Length = 0;
        }

        [ComVisible(false)]
        public BinaryData(Byte[] data, int length) {
            this.Data = data;
            this.Length = length;
        }
    }
#endregion
}
