namespace BestHTTP.Decompression.Zlib
{
    internal enum BlockState
    {
        /// <summary>
        /// Values follow one block through compression, from needing more data to finished.
        /// </summary>
        NeedMore = 0,		// block not completed, need more input or more output
        BlockDone,			// block flush performed
        FinishStarted,		// finish started, need only more output at next deflate
        FinishDone			// finish done, accept no more input or output
    };
}
