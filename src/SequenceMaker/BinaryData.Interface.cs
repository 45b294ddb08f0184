/*
 * Wraps a byte array with a separate count. Nothing keeps Length in step with Data.Length, so both
 * must be set together; the properties and the default (a null array with length 0) are in
 * BinaryData.cs.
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
    public partial class BinaryData : IBinaryData {
        public BinaryData(Byte[] data, int length) {
            this.Data = data;
            this.Length = length;
        }
    }
#endregion
}
