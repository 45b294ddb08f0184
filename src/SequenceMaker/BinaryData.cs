/*
 * Holds a byte buffer alongside a separately stored length, in a serializable class that COM
 * clients reach only through IBinaryData.
 */
namespace SequenceMaker
{
    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public partial class BinaryData : IBinaryData
    {
        private byte[] _Data;
        private int _Length;

        public byte[] Data
        {
            get
            {
                return _Data;
            }
            set
            {
                // The array is kept by reference, so later changes made by the caller show through
                // Data.
                _Data = value;
            }
        }

        public int Length
        {
            get
            {
                return _Length;
            }
            set
            {
                // Nothing here checks this value against Data, so it can differ from the array's
                // size.
                _Length = value;
            }
        }

        /// <summary>
        /// Starts empty, with no array and a length of zero.
        /// </summary>
        public BinaryData()
        {
            Data = null;
            Length = 0;
        }
    }
}
