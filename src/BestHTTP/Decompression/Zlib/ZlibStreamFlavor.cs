namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// An enum that indicates the stream type for the zlib stream.
    /// </summary>
    internal enum ZlibStreamFlavor
    {
        /// <summary>
        /// The values are explicit codes, not ordinals; keep them as they are.
        /// </summary>
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952
    }
}
