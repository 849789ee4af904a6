namespace BestHTTP.Decompression.Zlib
{
    public static class ZlibConstants
    {
        /// <summary> The maximum number of window bits for the Deflate algorithm.  </summary>
        public const int WindowBitsMax = 15; // 32K LZ77 window

		/// <summary> The Default window bits for the Deflate algorithm.  </summary>
        public const int WindowBitsDefault = WindowBitsMax;

        /// <summary>
        /// Status codes: zero and positive mean progress, negative mean an error.
        /// </summary>
        public const int Z_OK = 0;
        public const int Z_STREAM_END = 1;
        public const int Z_NEED_DICT = 2;
        public const int Z_STREAM_ERROR = -2;
        public const int Z_DATA_ERROR = -3;
        public const int Z_BUF_ERROR = -5;

        /// <summary> size of the working state buffer for compression  </summary>
        public const int WorkingBufferSizeDefault = 16384;

		/// <summary> The minimum size of the working state buffer.  </summary>
		public const int WorkingBufferSizeMin = 1024;
    }
}
